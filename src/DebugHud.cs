/*
 * Hosts the debug overlay. Opening the debug menu hides the info display and the SimulationManager
 * object, and closing shows them again. Update polls the menu's FlagForClose and clears it after
 * closing, so each close request is handled once.
 */
using UnityEngine;

public class DebugHud : ManagerSingleton<DebugHud>
  {
    public bool Disable;

    public DebugDisplayInfo Info;
    public DebugDisplayLevelName LevelName;

    protected override void Awake()
    {
      // The level name display starts hidden until ShowLevelName(true) is called.
      ShowLevelName(false);
    }

    private void Update()
    {
      if (DebugMenu.Instance != null && DebugMenu.Instance.FlagForClose)
      {
        CloseDebugMenu();
        DebugMenu.Instance.FlagForClose = false;
      }
    }

    public void OnOpenDebugMenuClick()
    {
      DebugMenu.Instance.Open();
      Info.gameObject.SetActive(false);
      if (SimulationManager.Instance != null)
      {
        SimulationManager.Instance.gameObject.SetActive(false);
      }
    }

    private void CloseDebugMenu()
    {
      DebugMenu.Instance.Close();
      Info.gameObject.SetActive(true);
      if (SimulationManager.Instance != null)
      {
        SimulationManager.Instance.gameObject.SetActive(true);
      }
    }

    public void ShowLevelName(bool show)
    {
      LevelName.gameObject.SetActive(show);
    }
  }
