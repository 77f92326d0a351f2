/*
 * Drives the factory scene through the host's typed commands and then reads building state to
 * check item flow. Row and Splitter lay out fixed grids in a free game, and each test waits
 * simulated seconds before checking belt contents, storage counts or printed output. Some tests
 * write straight into a component's fields or call its methods to reach a state quickly.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class FactoryTests
{
    /// <summary>A metal generator at 0,0 and the given buildings after it on row 0, all facing right.</summary>
    internal static string Row(params string[] _buildings)
    {
        // Each building name becomes a press plus a click one cell further right, so
        // Row("ConveyerBelt", "LegStorage") places a belt at 1,0 and a storage at 2,0; the single
        // "key R" comes before any placement, so every piece takes the same turn.
        string[] _commands = new[] { "press BuildTool", "key R", "press MetalGenerator", "click 0 0" }
            .Concat(_buildings.SelectMany((_building, x) => new[] { "press " + _building, "click " + (x + 1) + " 0" })).ToArray();
        // Free first turns the tooltip toggle off, because otherwise the tutorial keeps building
        // buttons locked.
        return Play.Free(_commands);
    }

    [Fact]
    public void GeneratorHandsItsItemToTheBeltItFaces()
    {
        Row("ConveyerBelt", "ConveyerBelt");
        // After 2.1 seconds the first belt must hold exactly one metal item, not zero and not two.
        Play.Run("wait 2.1");

        ConveyerBelt _belt = Play.At<ConveyerBelt>(1, 0);
        Assert.Single(_belt.Item);
        Assert.Equal(ItemTypes.metal, _belt.Item[0].GetComponent<Item>().myitemType);
    }

    [Fact]
    public void BeltsHandItemsOnAndABlockedBeltHoldsAtMostTen()
    {
        Row("ConveyerBelt", "ConveyerBelt", "ConveyerBelt");
        Play.Run("wait 6");
        // After six seconds items have already passed the first belt and reached the second.
        Assert.NotEmpty(Play.At<ConveyerBelt>(2, 0).Item);

        // After a further minute the second belt has reached its end holding exactly ten, nothing
        // has got onto the third, and the first belt is also capped at ten.
        Play.Run("wait 60");
        ConveyerBelt _blocked = Play.At<ConveyerBelt>(2, 0);
        Assert.True(_blocked.End);
        Assert.Equal(10, _blocked.Item.Count);
        Assert.Empty(Play.At<ConveyerBelt>(3, 0).Item);
        Assert.True(Play.At<ConveyerBelt>(1, 0).Item.Count <= 10);
    }

    [Fact]
    public void BeltKeepsAnItemThatTheNextBuildingRefuses()
    {
        Row("ConveyerBelt", "LegStorage");
        // A leg storage refuses metal, so the belt in front of it must keep its single item parked
        // within 0.1 of its end point while the storage stays at zero.
        Play.Run("wait 3.8");

        ConveyerBelt _belt = Play.At<ConveyerBelt>(1, 0);
        Assert.Single(_belt.Item);
        Assert.True(_belt.End);
        Assert.True(Vector3.Distance(_belt.Item[0].transform.position, _belt.EndPoint.position) < 0.1f);
        Assert.Equal(0, Play.At<Storage>(2, 0).AmountInStorage);
    }

    /// <summary>A metal generator and a belt into a splitter at 2,2, with two belts leading away on each of its three other sides; then the given commands.</summary>
    private static void Splitter(params string[] _commands)
    {
        // The generator at 0,2 feeds a belt into the splitter at 2,2, and the three outgoing pairs
        // sit at 3,2 and 4,2, then 2,3 and 2,4, then 2,1 and 2,0, each pair placed after further
        // presses of R.
        Play.Free(new[] { "press BuildTool", "key R", "press MetalGenerator", "click 0 2", "press ConveyerBelt", "click 1 2", "press Spliter", "click 2 2",
            "press ConveyerBelt", "click 3 2", "click 4 2", "key R", "key R", "key R", "click 2 3", "click 2 4", "key R", "key R", "click 2 1", "click 2 0" }.Concat(_commands).ToArray());
    }

    [Fact]
    public void SplitterDealsItemsToTheBeltsBesideItInTurn()
    {
        Splitter("wait 21");

        int[] _counts = { Play.At<ConveyerBelt>(2, 3).Item.Count, Play.At<ConveyerBelt>(3, 2).Item.Count, Play.At<ConveyerBelt>(2, 1).Item.Count };
        // A fair turn-by-turn deal keeps the three first belts within one item of each other, so
        // counts of 3,4,4 pass and 2,4,4 fail.
        Assert.True(_counts.Min() >= 3 && _counts.Max() - _counts.Min() <= 1, string.Join(",", _counts));
    }

    [Fact]
    public void SplitterPassesOverABeltThatIsGone()
    {
        // The belt at 2,1 is destroyed before the wait, so the splitter has one side with no belt.
        Splitter("press DestroyTool", "click 2 1", "wait 21");

        int _onBelts = Engine.LiveObjects().Select(_go => _go.GetComponent<ConveyerBelt>()).Sum(_belt => _belt != null ? _belt.Item.Count : 0);
        Assert.True(_onBelts >= 9, _onBelts.ToString());
        // The number of active Item objects in the scene must match the sum held on belts, so an
        // item sent toward the missing belt cannot stay active outside any belt.
        Assert.Equal(_onBelts, Engine.LiveObjects().Count(_go => _go.activeInHierarchy && _go.GetComponent<Item>() != null));
    }

    [Fact]
    public void ConverterTurnsAFullSetIntoItsOutputWithADrillSound()
    {
        Row("ConveyerBelt", "Converter", "ConveyerBelt", "ConveyerBelt");
        string _log = Play.Run("wait 8");

        ConveyerBelt _out = Play.At<ConveyerBelt>(3, 0);
        // The first item on either output belt must be a robot leg, and the text Run captured must
        // include the drill sound line.
        Assert.Equal(ItemTypes.robotLeg, _out.Item.Concat(Play.At<ConveyerBelt>(4, 0).Item).First().GetComponent<Item>().myitemType);
        Assert.Contains("(sound) Drill", _log);
    }

    [Fact]
    public void ConverterPicksTheFirstRecipeWhoseInputsAreAllThere()
    {
        Play.Free("press BuildTool", "key R", "press Converter", "click 0 0", "press ConveyerBelt", "click 1 0", "click 2 0");
        Converter _converter = Play.At<Converter>(0, 0);
        // The converter's count array is filled directly, with no generator, so only these counts
        // decide the recipe.
        _converter.ArrayOfSortedItems[(int)ItemTypes.metal] = 1;
        _converter.ArrayOfSortedItems[(int)ItemTypes.circuitBoard] = 2;
        _converter.ArrayOfSortedItems[(int)ItemTypes.bluePrint] = 1;
        Play.Run("wait 1.1");

        Assert.Equal(ItemTypes.robotArm, Play.At<ConveyerBelt>(1, 0).Item.Single().GetComponent<Item>().myitemType);
        // One robot arm comes out within 1.1 seconds, and slots 4 to 6 of the count array end as
        // 0, 1, 1.
        Assert.Equal(new[] { 0, 1, 1 }, new[] { _converter.ArrayOfSortedItems[4], _converter.ArrayOfSortedItems[5], _converter.ArrayOfSortedItems[6] });
    }

    [Fact]
    public void StorageTakesItsOwnPartsCountsThemAndShowsThem()
    {
        Row("ConveyerBelt", "Converter", "ConveyerBelt", "LegStorage");
        // Pressing the sell tab makes the storage counters visible in Host.Show.
        Play.Run("wait 20", "press SellTabButton");

        Storage _storage = Play.At<Storage>(4, 0);
        Assert.True(_storage.AmountInStorage > 0);
        Assert.Equal(_storage.AmountInStorage, StorageManager.Instance.GetAmount(ItemTypes.robotLeg));
        // The stored amount must agree in three places: the storage, the storage manager and the
        // Item children parented under the storage.
        Assert.Equal(_storage.AmountInStorage, _storage.GetComponentsInChildren<Item>().Length);
        Assert.Contains("LegAmount: text \"" + _storage.AmountInStorage + "\"", Host.Show());
        Assert.False(_storage.AllowedToPassObject(ItemManager.Instance.ItemPools[ItemTypes.robotArm].GetObject().gameObject));
    }

    [Fact]
    public void StorageStopsAtThirty()
    {
        Row("ConveyerBelt", "LegStorage");
        Storage _storage = Play.At<Storage>(2, 0);
        // AddAmount fills the storage to thirty directly, without items travelling there.
        _storage.AddAmount(30);
        GameObject _leg = ItemManager.Instance.ItemPools[ItemTypes.robotLeg].GetObject().gameObject;
        Assert.False(_storage.AllowedToPassObject(_leg));

        // Even when handed directly, a leg past the limit leaves both counts at thirty.
        _storage.ReceiveItem(_leg);
        Assert.Equal(30, _storage.AmountInStorage);
        Assert.Equal(30, StorageManager.Instance.GetAmount(ItemTypes.robotLeg));
    }

    [Fact]
    public void DroneFetchesItsPartsFromABlockedBeltAndStoresThem()
    {
        Row("ConveyerBelt", "Converter", "ConveyerBelt", "ArmStorage");
        // The arm storage at the end of the row refuses legs, so only a drone serving the leg
        // storage at 7,7 can move them.
        Play.Run("press LegStorage", "click 7 7", "wait 40");

        Assert.True(Play.At<Storage>(7, 7).AmountInStorage > 0);
        Assert.Equal(Play.At<Storage>(7, 7).AmountInStorage, StorageManager.Instance.GetAmount(ItemTypes.robotLeg));
        Assert.Equal(0, Play.At<Storage>(4, 0).AmountInStorage);
    }

    [Fact]
    public void DroneWhoseBeltIsLiftedWhileItWaitsThereLooksAgain()
    {
        Row("ConveyerBelt", "Converter", "ConveyerBelt", "ArmStorage");
        Play.Run("press LegStorage", "click 7 7");
        RobotAi _drone = WorldTests.Drone(ItemTypes.robotLeg);
        // Polls in 0.1-second steps, at most 300 times, until the drone's private GotGoal field
        // turns true.
        for (int i = 0; i < 300 && !Play.Field<bool>(_drone, "GotGoal"); i++)
        {
            Play.Run("wait 0.1");
        }
        Play.At<Storage>(7, 7).AddAmount(30);
        StorageManager.Instance.UpdateStorages();
        // Fills the target storage, waits, picks up the belt at 3,0 with the move tool, then sells
        // one leg.
        Play.Run("wait 6", "press MoveTool", "click 3 0", "press SellTabButton", "set SellAmount 1", "press SellLeg");

        Assert.DoesNotContain("Exception", Play.Run("wait 1"));
        // No exception text may appear in the next second, and the drone's WhatAmIDoing field must
        // be back at 0.
        Assert.Equal(0, Play.Field<int>(_drone, "WhatAmIDoing"));
    }
}
