/// <summary>
/// A part of the game that tells a tutorial tip when its step has been done.
/// </summary>
public interface ToolTipCheck
{
    bool ThreshHoldCheck();
}
