/*
 * My Golfer sliding menu that keeps a countdown timer. Enter sets it to 50, the end of the menu's
 * open tween resets it to 1.5, and Run lowers it by the frame time, stopping at zero. Leave runs
 * the menu's reboot handling when its reboot flag is set, before the base destroys or hides the
 * menu.
 */
#region

using UnityEngine;

#endregion

public class MyGolferContextComponent : SlidingMenuContextComponent2
{
    private float _timer;

    public MyGolferContextComponent(string sceneName, float transitionTime, Vector3 openedPosition,
        Vector3 closedPosition, bool isPersistent = false, bool isPreloaded = false)
        : base(sceneName, transitionTime, openedPosition, closedPosition, isPersistent, isPreloaded)
    {
    }

    protected override GameFlowSystem.TaskHandle Enter(uint aActionTaskUid)
    {
        _timer = 50.0f;
        return base.Enter(aActionTaskUid);
    }

    protected override void Run(float aDeltaTime)
    {
        // For example 1.5 minus a 0.02 frame gives 1.48; once the remainder is below one frame it
        // clamps to 0 and stays there.
        if (_timer > 0.0f)
            _timer = Mathf.Max(0.0f, _timer - aDeltaTime);

        base.Run(aDeltaTime);
    }

    protected override GameFlowSystem.TaskHandle Leave(uint aActionTaskUid)
    {
        var myGolferMenu = _menuGameObject.GetComponent<MyGolferMenu>();
        if (myGolferMenu != null && myGolferMenu.RebootFlagEnable)
            myGolferMenu.OnReboot();
        return base.Leave(aActionTaskUid);
    }

    override protected void MenuEventHandler(MonoBehaviour sender, BaseMenu.MenuEventArgs arg)
    {
        base.MenuEventHandler(sender, arg);

        switch (arg.EventString)
        {
            case "OnAnimTweenInFinished":
            {
                _timer = 1.5f;
                break;
            }
        }
    }
}
