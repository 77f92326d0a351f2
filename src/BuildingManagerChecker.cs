/*
 * Tracks which tutorial steps the player has done and reports them to tooltips. Callers pass a
 * step type and a value to Check, which finds that step's handler and its expected value. A
 * handler latches the step to true the first time the passed value equals the expected one, and
 * later calls change nothing. Each of the five registered steps is paired with a tip from
 * Tutorial.Instance.GetTips, indices 0 to 4, whose OnCheck event reads the latched value back.
 */
using System.Collections.Generic;

public class BuildingManagerChecker
{
    /// <summary>
    /// Only the first five values have entries in the dictionaries, so Check on any other type
    /// finds no key.
    /// </summary>
    public enum ToolTipCheckingTypes
    {
        RotationCheck,
        MoveToolCheck,
        DestoryToolCheck,
        BuildToolCheck,
        BuildingSytemCheck,
        BluePrintGeneratorCheck,
        Metal_Generator,
        CircuitBoard_Generator,
        Converter,
        Basic_recipes,
        ConveyerBeltUse
    }

    private Dictionary<ToolTipCheckingTypes, CheckTask> CheckList;
    /// <summary>
    /// The value a step's input must equal to complete the step; every entry is true.
    /// </summary>
    private Dictionary<ToolTipCheckingTypes, object> CheckValues;
    /// <summary>
    /// Latched completion state for each step. It starts false and is only ever set to true.
    /// </summary>
    private Dictionary<ToolTipCheckingTypes, object> CurrentCheckValues;
    private delegate void CheckTask(object _obj, object _checkvalue);
    private Dictionary<ToolTipCheckingTypes, InfoTip> TooltipWithValues;

    /// <summary>
    /// The dictionaries must be filled before SetCheckers subscribes to the tips they hold.
    /// </summary>
    public BuildingManagerChecker()
    {
        LoadDictionarys();
        SetCheckers();
    }

    private void LoadDictionarys()
    {
        CheckList = new Dictionary<ToolTipCheckingTypes, CheckTask>
        {
            { ToolTipCheckingTypes.RotationCheck, RotationCheck},
            { ToolTipCheckingTypes.BuildingSytemCheck,BuildingSystemCheck},
            { ToolTipCheckingTypes.MoveToolCheck,MoveToolCheck},
            { ToolTipCheckingTypes.DestoryToolCheck,DestroyToolCheck},
            { ToolTipCheckingTypes.BuildToolCheck,BuildToolCheck},
        };

        CheckValues = new Dictionary<ToolTipCheckingTypes, object>
        {
            { ToolTipCheckingTypes.RotationCheck, true},
            { ToolTipCheckingTypes.BuildingSytemCheck, true},
            { ToolTipCheckingTypes.MoveToolCheck, true},
            { ToolTipCheckingTypes.DestoryToolCheck, true},
            { ToolTipCheckingTypes.BuildToolCheck, true},
        };

        CurrentCheckValues = new Dictionary<ToolTipCheckingTypes, object>
        {
            { ToolTipCheckingTypes.RotationCheck, false},
            { ToolTipCheckingTypes.BuildingSytemCheck, false},
            { ToolTipCheckingTypes.MoveToolCheck, false},
            { ToolTipCheckingTypes.DestoryToolCheck, false},
            { ToolTipCheckingTypes.BuildToolCheck, false},
        };

        // Tutorial tips must already be loaded and hold at least five entries, and the index
        // decides which tip each step drives.
        TooltipWithValues = new Dictionary<ToolTipCheckingTypes, InfoTip>
        {
            { ToolTipCheckingTypes.RotationCheck,Tutorial.Instance.GetTips[0] },
            { ToolTipCheckingTypes.BuildingSytemCheck,Tutorial.Instance.GetTips[1] },
            { ToolTipCheckingTypes.MoveToolCheck,Tutorial.Instance.GetTips[2] },
            { ToolTipCheckingTypes.DestoryToolCheck,Tutorial.Instance.GetTips[3] },
            { ToolTipCheckingTypes.BuildToolCheck,Tutorial.Instance.GetTips[4] },
        };
    }

    /// <summary>
    /// Passes the caller's value and the expected value to the handler. For example,
    /// Check(RotationCheck, true) compares true with true and completes rotation. Both values are
    /// boxed, so handlers unbox them as bool.
    /// </summary>
    public void Check(ToolTipCheckingTypes _type, object _obj)
    {
        CheckList[_type]?.Invoke(_obj, CheckValues[_type]);
    }

    /// <summary>
    /// Each tip's OnCheck then returns whether its own step is done.
    /// </summary>
    private void SetCheckers()
    {
        TooltipWithValues[ToolTipCheckingTypes.RotationCheck].OnCheck += RotationFeedBack;
        TooltipWithValues[ToolTipCheckingTypes.BuildingSytemCheck].OnCheck += BuildingSystemFeedBack;
        TooltipWithValues[ToolTipCheckingTypes.MoveToolCheck].OnCheck += MoveToolFeedback;
        TooltipWithValues[ToolTipCheckingTypes.DestoryToolCheck].OnCheck += DestroyFeedBack;
        TooltipWithValues[ToolTipCheckingTypes.BuildToolCheck].OnCheck += BuildToolFeedBack;
    }

    /// <summary>
    /// Once the step has latched, later calls return early, and a false input leaves the step
    /// unfinished.
    /// </summary>
    private void RotationCheck(object _obj, object _checkvalue)
    {
        if ((bool)CurrentCheckValues[ToolTipCheckingTypes.RotationCheck])
        {
            return;
        }
        else if ((bool)_obj == (bool)_checkvalue)
        {
            CurrentCheckValues[ToolTipCheckingTypes.RotationCheck] = true;
        }
    }

    private void BuildingSystemCheck(object _obj, object _checkvalue)
    {
        if ((bool)CurrentCheckValues[ToolTipCheckingTypes.BuildingSytemCheck])
        {
            return;
        }
        else if ((bool)_obj == (bool)_checkvalue)
        {
            CurrentCheckValues[ToolTipCheckingTypes.BuildingSytemCheck] = true;
        }
    }

    private void MoveToolCheck(object _obj, object _checkvalue)
    {
        if ((bool)CurrentCheckValues[ToolTipCheckingTypes.MoveToolCheck])
        {
            return;
        }
        else if ((bool)_obj == (bool)_checkvalue)
        {
            CurrentCheckValues[ToolTipCheckingTypes.MoveToolCheck] = true;
        }
    }

    private void DestroyToolCheck(object _obj, object _checkvalue)
    {
        if ((bool)CurrentCheckValues[ToolTipCheckingTypes.DestoryToolCheck])
        {
            return;
        }
        else if ((bool)_obj == (bool)_checkvalue)
        {
            CurrentCheckValues[ToolTipCheckingTypes.DestoryToolCheck] = true;
        }
    }

    private void BuildToolCheck(object _obj, object _checkvalue)
    {
        if ((bool)CurrentCheckValues[ToolTipCheckingTypes.BuildToolCheck])
        {
            return;
        }
        else if ((bool)_obj == (bool)_checkvalue)
        {
            CurrentCheckValues[ToolTipCheckingTypes.BuildToolCheck] = true;
        }
    }

    /// <summary>
    /// The feedback methods only read the state; they never complete a step.
    /// </summary>
    private bool BuildToolFeedBack()
    {
        return (bool)CurrentCheckValues[ToolTipCheckingTypes.BuildToolCheck];
    }

    private bool DestroyFeedBack()
    {
        return (bool)CurrentCheckValues[ToolTipCheckingTypes.DestoryToolCheck];
    }

    private bool MoveToolFeedback()
    {
        return (bool)CurrentCheckValues[ToolTipCheckingTypes.MoveToolCheck];
    }

    private bool BuildingSystemFeedBack()
    {
        return (bool)CurrentCheckValues[ToolTipCheckingTypes.BuildingSytemCheck];
    }

    private bool RotationFeedBack()
    {
        return (bool)CurrentCheckValues[ToolTipCheckingTypes.RotationCheck];
    }
}
