/*
 * Drives the building tools through scripted input (tool button presses, grid clicks and the R
 * key) and checks the grid cells, the money, the host's shown text and the log. Each test opens
 * with Play.Free and goes on with Play.Run, then reads the grid with Play.At and private state
 * with Play.Field. The amounts asserted here, together with the tax test, show money starting at
 * 1000, a converter costing 100 and a belt 10.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class BuildingTests
{
    [Fact]
    public void BuildingMenuPicksToolsShowsAPreviewAndFolds()
    {
        // With the pointer over the BuildTool button, the click at (3,4) places nothing, yet the
        // held preview and the selection box both follow it there.
        Play.Free("press BuildTool", "press ConveyerBelt", "point BuildTool", "click 3 4", "point none");
        string _shown = Host.Show();
        Assert.Contains("held: ConveyerBelt over (3,4)", _shown);
        Assert.Contains("selection box: at (3,4)", _shown);
        Assert.Null(Play.At<Building>(3, 4));

        Play.Run("press DestroyTool");
        Assert.Equal(BuildingManager.BuildTool.Destroy, Play.Field<BuildingManager.BuildTool>(BuildingManager.Instance, "m_CurrentBuidingTool"));
        Assert.DoesNotContain("held:", Host.Show());

        // Folding turns building off and resets the tool to None. Pressing Fold a second time
        // unfolds the menu, and a click then moves the selection box again.
        Play.Run("press Fold");
        Assert.False(BuildingManager.Instance.BuildingOn);
        Assert.Equal(BuildingManager.BuildTool.None, Play.Field<BuildingManager.BuildTool>(BuildingManager.Instance, "m_CurrentBuidingTool"));
        Assert.Contains("selection box: hidden", Host.Show());
        Assert.True(Object.FindObjectOfType<BuildingUI>().GetComponent<Animator>().Bools["Fold"]);

        Play.Run("press Fold", "click 5 5");
        Assert.Contains("selection box: at (5,5)", Host.Show());
    }

    [Fact]
    public void BuildPlacesPaysAndPlaysTheBuildSoundsAndEffect()
    {
        string _log = Play.Free("press BuildTool", "press Converter", "click 2 2");

        // Money falls from 1000 by the converter's cost of 100, and the converter's tax of 10
        // shows in TaxAmount.
        Assert.NotNull(Play.At<Converter>(2, 2));
        Assert.Equal(900, EconomyManager.instance.m_Money);
        Assert.Contains("TaxAmount: text \"10\"", Host.Show());
        Assert.Contains("(sound) BuildThud", _log);
        Assert.Contains("(sound) BuildClick", _log);
        EffectObject _effect = Engine.LiveObjects().Select(_go => _go.GetComponent<EffectObject>()).Single(_e => _e != null && _e.gameObject.activeSelf);
        Assert.True(_effect.GetComponentInChildren<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void BuildRefusesATakenCellAndTooLittleMoney()
    {
        // The second click hits the cell that was just filled, so it is refused with a log line
        // and costs nothing, and the money stays at 900.
        string _log = Play.Free("press BuildTool", "press Converter", "click 2 2", "click 2 2");
        Assert.Contains("Can't place building on Tile:[(2, 0, 2)]", _log);
        Assert.Equal(900, EconomyManager.instance.m_Money);

        // 99 is one short of the converter's 100, so the build at (3,3) is refused and nothing is
        // charged.
        EconomyManager.instance.m_Money = 99;
        Play.Run("click 3 3");
        Assert.Null(Play.At<Building>(3, 3));
        Assert.Equal(99, EconomyManager.instance.m_Money);
    }

    [Fact]
    public void RTurnsTheFacingForTheNextBuilding()
    {
        Play.Free("press BuildTool", "press ConveyerBelt", "click 0 0", "key R", "click 1 0", "key R", "click 2 0", "key R", "click 3 0", "key R", "click 4 0");

        // Each R turns the facing a quarter turn clockwise as seen from above, through forward,
        // right, back and left, so after four turns the fifth belt faces forward again.
        Vector3[] _facings = Enumerable.Range(0, 5).Select(x => Play.At<Building>(x, 0).FacingdDiretion).ToArray();
        Assert.Equal(new[] { Vector3.forward, Vector3.right, Vector3.back, Vector3.left, Vector3.forward }, _facings);
    }

    [Fact]
    public void DestroyRefundsFreesTheCellAndUnhooksTheNeighbour()
    {
        // The R makes the belt at (0,0) face right, toward the converter at (1,0). The belt allows
        // passing only while that converter stands.
        Play.Free("press BuildTool", "key R", "press ConveyerBelt", "click 0 0", "press Converter", "click 1 0", "press DestroyTool");
        ConveyerBelt _belt = Play.At<ConveyerBelt>(0, 0);
        Assert.True(_belt.AllowedToPassObject());

        Play.Run("click 1 0");
        Assert.Null(Play.At<Building>(1, 0));
        // The sum is 1000 - 10 for the belt - 100 for the converter + 100 refunded = 990, so
        // destroying a building gives back its whole cost.
        Assert.Equal(990, EconomyManager.instance.m_Money);
        Assert.False(_belt.AllowedToPassObject());
        Assert.Single(BuildingManager.Instance.BuildBuildings);
    }

    [Fact]
    public void DestroyOnAnEmptyCellOnlyLogs()
    {
        string _log = Play.Free("press DestroyTool", "click 9 9");

        Assert.Contains("Tile:[(9, 0, 9)] is empty can't destroy", _log);
        Assert.Equal(1000, EconomyManager.instance.m_Money);
    }

    [Fact]
    public void MoveLiftsAndPlacesWithTheCurrentFacing()
    {
        Play.Free("press BuildTool", "press Converter", "click 0 0", "press MoveTool", "click 0 0");
        Assert.Null(Play.At<Building>(0, 0));
        Assert.Contains("held: Converter", Host.Show());

        // The R pressed while the converter is held still sets the facing it is placed with, so it
        // lands facing right.
        Play.Run("key R", "click 5 5");
        Assert.Equal(Vector3.right, Play.At<Converter>(5, 5).FacingdDiretion);
    }

    [Fact]
    public void ChangingToolPutsALiftedBuildingBackAndItCanBeLiftedAgain()
    {
        // Switching to BuildTool while a converter is held puts it back on (0,0) instead of losing
        // it.
        Play.Free("press BuildTool", "press Converter", "click 0 0", "press MoveTool", "click 0 0", "press BuildTool");
        Assert.NotNull(Play.At<Converter>(0, 0));
        Assert.DoesNotContain("held:", Host.Show());

        Play.Run("press MoveTool", "click 0 0", "click 6 6");
        Assert.NotNull(Play.At<Converter>(6, 6));
    }

    [Fact]
    public void MovedGeneratorKeepsItsRateAndMovedStorageItsHoldPoints()
    {
        FactoryTests.Row("ConveyerBelt", "Converter", "ConveyerBelt", "LegStorage");
        // The buildings at (0,0) and (4,0) are each lifted and set straight back down. After 20
        // seconds the storage's count (4) still matches the Item objects it holds.
        Play.Run("press MoveTool", "click 0 0", "click 0 0", "click 4 0", "click 4 0", "wait 20");

        Storage _storage = Play.At<Storage>(4, 0);
        Assert.Equal(4, _storage.AmountInStorage);
        Assert.Equal(4, _storage.GetComponentsInChildren<Item>().Length);
    }
}
