/*
 * Changes only badge routing: a payload with version "1.0", an event mapping to OneVSOne and
 * action "finishRanked" is badged as Ranked; all others keep their parsed category.
 */
using System.Collections;

public class PNPayloadParserV101 : PNPayloadParserV100
{
    public override void NotifyFromPayload(IDictionary data)
    {
        var category = ParsePayload(data);
        var version = GetVersion(data);
        var action = GetAction(data);

        if ((category == BadgeCategory.OneVSOne) && (version == "1.0") && (action == "finishRanked"))
        {
            UnityService<MenuBadgeManager>.Instance.AddNewBadge(BadgeCategory.Ranked, data);
        }
        else
        {
            UnityService<MenuBadgeManager>.Instance.AddNewBadge(category, data);
        }

        ShowFeedback(data);
    }
}
