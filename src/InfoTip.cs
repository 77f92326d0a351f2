/// <summary>
/// One tutorial tip: its text, the buildings it unlocks and what tells that its step is done.
/// </summary>
[System.Serializable]
public class InfoTip
{
    public delegate bool CheckTask();

    public string Text;
    public BuildingTypes[] UnlockBuildings;

    /// <summary>
    /// Set by the part of the game that knows when the step is done, when no OnCheck handler does
    /// </summary>
    public ToolTipCheck Checker;

    public event CheckTask OnCheck;

    public bool IsChecked()
    {
        if (OnCheck != null)
        {
            foreach (CheckTask _check in OnCheck.GetInvocationList())
            {
                if (!_check())
                {
                    return false;
                }
            }
            return true;
        }
        return Checker != null && Checker.ThreshHoldCheck();
    }
}
