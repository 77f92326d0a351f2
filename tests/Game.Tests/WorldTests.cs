/*
 * Checks power outages, the camera, tooltips, the tutorial, billboards and drone pathing by
 * running host commands and then reading scene objects and printed UI. Drone finds the one drone
 * serving a given storage type so that tests can read its private fields through Play.Field. The
 * drone tests call gotoGrid directly or poll the Path field while simulated time advances.
 */
using System.Linq;
using Cinemachine;
using StandIn;
using UnityEngine;
using Xunit;

public class WorldTests
{
    internal static RobotAi Drone(ItemTypes _type)
    {
        // Single throws when no drone, or more than one drone, serves that item type.
        return Engine.LiveObjects().Select(_go => _go.GetComponent<RobotAi>()).Single(_drone => _drone != null && _drone.myStorage.TypeStorage == _type);
    }

    [Fact]
    public void PowerOutageTurnsTheLightsOutAndStopsTheFactoryUntilThePowerButton()
    {
        // "key A" starts the outage; half a second in only Light3 and Light4 remain lit and the
        // power button is shown.
        Play.Free("press BuildTool", "key R", "press MetalGenerator", "click 0 0", "press ConveyerBelt", "click 1 0", "click 2 0", "key A", "wait 0.5");
        Assert.Contains("lights on: Light3, Light4", Host.Show());
        Assert.Contains("PowerButton: button", Host.Show());

        Play.Run("wait 4");
        Assert.True(DataManager.Instance.PowerOff);
        Assert.Contains("lights on: none", Host.Show());
        // Four seconds later the power is off, every light is out and the first belt has nothing
        // on it.
        Assert.Empty(Play.At<ConveyerBelt>(1, 0).Item);

        // The power button brings the lights and the indicator back, and within three seconds
        // items are on the belts again.
        Play.Run("press PowerButton", "wait 0.5");
        Assert.False(DataManager.Instance.PowerOff);
        Assert.Contains("lights on: Light3, Light4", Host.Show());
        Assert.Contains("PowerIndicator: panel", Host.Show());

        Play.Run("wait 3");
        Assert.NotEmpty(Play.At<ConveyerBelt>(1, 0).Item.Concat(Play.At<ConveyerBelt>(2, 0).Item));
    }

    [Fact]
    public void DebugKeysCutAndBringBackThePower()
    {
        // Key A cuts the power almost at once; key S restores it along with all four lights.
        Play.Free("key A", "wait 0.1");
        Assert.True(DataManager.Instance.PowerOff);

        Play.Run("key S", "wait 2");
        Assert.False(DataManager.Instance.PowerOff);
        Assert.Contains("lights on: Light1, Light2, Light3, Light4", Host.Show());
    }

    [Fact]
    public void CameraTurnsWithQAndEAndZoomsBetweenTenAndNinety()
    {
        Play.Game("key Q", "key Q", "key E");
        CinemachineVirtualCamera _camera = Object.FindObjectOfType<CinemachineVirtualCamera>();
        // Two Q presses against one E leave the orbital X axis below zero.
        Assert.True(_camera.GetCinemachineComponent<CinemachineOrbitalTransposer>().m_XAxis.Value < 0);

        Play.Run("scroll 1");
        // One scroll step narrows the view to 48 degrees, large scrolls clamp at 90 and 10, and
        // scrolling while pointing at a UI button changes nothing.
        Assert.Equal(48f, _camera.m_Lens.FieldOfView, 3);
        Play.Run("scroll -10");
        Assert.Equal(90f, _camera.m_Lens.FieldOfView);
        Play.Run("scroll 10");
        Assert.Equal(10f, _camera.m_Lens.FieldOfView);

        Play.Run("point BuildTool", "scroll -1");
        Assert.Equal(10f, _camera.m_Lens.FieldOfView);
    }

    [Fact]
    public void PointingAtABuildingButtonShowsItsTooltip()
    {
        Play.Game("point MetalGenerator");
        string _shown = Host.Show();
        // Pointing at a building button shows its name, price and description, and pointing at
        // nothing removes the tooltip.
        Assert.Contains("ToolTipTitle: text \"MetalGenerator $50\"", _shown);
        Assert.Contains("ToolTipDescription: text \"Tax 5 a round\"", _shown);

        Play.Run("point none");
        Assert.DoesNotContain("ToolTip:", Host.Show());
    }

    [Fact]
    public void TutorialShowsOneTipAtATimeUnlocksButtonsAndHoldsTheContracts()
    {
        Play.Game();
        // Buttons start locked, and the first R press moves to the next tip and unlocks the leg
        // storage.
        Assert.Contains("LegStorage: button (not interactable)", Host.Show());

        Play.Run("key R");
        Assert.Contains("TipText: text \"Pick a building", Host.Show());
        Assert.Contains("LegStorage: button\n", Host.Show().Replace("\r", ""));

        // After the tool presses and 31 seconds, the tip has moved on, the splitter is unlocked
        // and no Open trigger has fired.
        Play.Run("press BuildTool", "press ConveyerBelt", "press MoveTool", "press DestroyTool", "wait 31");
        Assert.Contains("TipText: text \"Hold Q or E", Host.Show());
        Assert.Contains("Spliter: button\n", Host.Show().Replace("\r", ""));
        Assert.DoesNotContain("last trigger Open", Host.Show());

        // Q and the sell tab end the tutorial, clearing the tip and unlocking every button; only
        // then does another 31 seconds fire the Open trigger.
        Play.Run("key Q", "press SellTabButton");
        Assert.False(Tutorial.Instance.InTutorial);
        Assert.Contains("TipText: text \"\"", Host.Show());
        Assert.DoesNotContain("not interactable", Host.Show());

        Play.Run("wait 31");
        Assert.Contains("last trigger Open", Host.Show());
    }

    [Fact]
    public void BillboardsFaceTheCamera()
    {
        Play.Game("key Q", "key Q");
        Transform _billboard = Object.FindObjectOfType<LookAtCamera>().transform;
        Vector3 _toCamera = (Camera.main.transform.position - _billboard.position).normalized;

        // The billboard's forward direction must be within 0.01 of the unit vector pointing to the
        // main camera.
        Assert.True(Vector3.Distance(_toCamera, _billboard.forward) < 0.01f);
    }

    [Fact]
    public void DronePathGoesAroundBuildingsAndFailsWhenWalledIn()
    {
        // The drone comes with the leg storage at 5,5, and belts in column 2 from z 3 to 9 form a
        // wall between it and the belt at 0,5.
        Play.Free("press BuildTool", "press LegStorage", "click 5 5", "press ConveyerBelt", "click 0 5");
        for (int z = 3; z < 10; z++)
        {
            Play.Run("click 2 " + z);
        }
        RobotAi _drone = Drone(ItemTypes.robotLeg);
        GridData[,] _grid = GridManager.Instance.theGrid;

        Assert.True(_drone.gotoGrid(_grid[0, 5]));
        GridData[] _path = Play.Field<GridData[]>(_drone, "Path");
        Assert.All(_path, _cell => Assert.True(_cell.buildingobject == null));
        // Every cell on the planned path must be free, and at least one must lie below z 3, which
        // shows the path goes around the wall's end.
        Assert.Contains(_path, _cell => _cell.pos.z < 3);

        // Belts on the other neighbours of 0,5 wall it in, so gotoGrid returns false and leaves
        // Path empty.
        Play.Run("click 0 4", "click 0 6", "click 1 5");
        Assert.False(_drone.gotoGrid(_grid[0, 5]));
        Assert.Empty(Play.Field<GridData[]>(_drone, "Path"));
    }

    [Fact]
    public void DroneReplansWhenABuildingIsPutOnItsPath()
    {
        Play.Free("press BuildTool", "key R", "press MetalGenerator", "click 0 0", "press ConveyerBelt", "click 1 0", "press Converter", "click 2 0",
            "press ConveyerBelt", "click 3 0", "press ArmStorage", "click 4 0", "press LegStorage", "click 9 9");
        RobotAi _drone = Drone(ItemTypes.robotLeg);
        // Waits until the drone holds a path of at least six cells, so index 4 is still ahead of
        // it.
        for (int i = 0; i < 300 && Play.Field<GridData[]>(_drone, "Path").Length < 6; i++)
        {
            Play.Run("wait 0.1");
        }
        GridData _ahead = Play.Field<GridData[]>(_drone, "Path")[4];

        Play.Run("press ConveyerBelt", "click " + _ahead.pos.x + " " + _ahead.pos.z);
        // Building on that cell must make the drone replan at once: the cell leaves Path and Path
        // is not empty.
        Assert.DoesNotContain(_ahead, Play.Field<GridData[]>(_drone, "Path"));
        Assert.NotEmpty(Play.Field<GridData[]>(_drone, "Path"));
    }
}
