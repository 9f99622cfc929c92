/*
 * Exposes the course list from the loaded config, or null when no config is loaded.
 */
using System.Collections.Generic;

public class MapSettings : ConfigPattern<MapSettings, CourseSettings>
{
    public List<CourseInfo> Courses
    {
        get
        {
            return _config != null ? _config.Courses : null;
        }
    }

    public override void LoadConfig()
    {
        
    }
}
