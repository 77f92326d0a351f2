/*
 * Checks selling, part prices, storage stock, mech assembly, contracts, tax and the money display,
 * using scripted input, storage amounts and the text the host shows. Most tests build a storage
 * for each part on row 9 with Stock, then press sell-tab buttons and read Host.Show. The figures
 * asserted here show that money starts at 1000, that each sale lowers the sold part's price, and
 * that each sale raises the other parts' prices.
 */
using Xunit;

public class EconomyTests
{
    /// <summary>The game with a storage for each part; each gets the stock given, as a drone hands it in.</summary>
    private static void Stock(int _legs, int _arms, int _heads, bool _mechStorage = true)
    {
        // The storages go at (0,9) for legs, (2,9) for arms, (4,9) for heads and, unless
        // _mechStorage is false, (6,9) for mechs. The stock is then put straight into them, and
        // UpdateStorages runs before the sell tab is opened.
        Play.Free("press BuildTool", "press LegStorage", "click 0 9", "press ArmStorage", "click 2 9", "press HeadStorage", "click 4 9");
        if (_mechStorage)
        {
            Play.Run("press MechStorage", "click 6 9");
        }
        Play.At<Storage>(0, 9).AddAmount(_legs);
        Play.At<Storage>(2, 9).AddAmount(_arms);
        Play.At<Storage>(4, 9).AddAmount(_heads);
        StorageManager.Instance.UpdateStorages();
        Play.Run("press SellTabButton");
    }

    [Fact]
    public void SellTabSellsTheChosenNumberForTheCurrentPriceAndMovesThePrices()
    {
        Stock(5, 0, 0);
        Assert.Contains("LegBox: toggle on", Host.Show());
        Assert.Contains("ArmBox: toggle off", Host.Show());
        int _money = EconomyManager.instance.m_Money;

        Play.Run("set SellAmount 3", "press SellLeg");

        // The three legs sell for 9, 8 and 7, and the leg price shown afterward is 7. Each of
        // those sales raised the arm price by one, so it reads 13.
        Assert.Equal(_money + 9 + 8 + 7, EconomyManager.instance.m_Money);
        Assert.Equal(2, StorageManager.Instance.GetAmount(ItemTypes.robotLeg));
        Assert.Equal(2, Play.At<Storage>(0, 9).AmountInStorage);
        Assert.Equal(2, Play.At<Storage>(0, 9).GetComponentsInChildren<Item>().Length);
        string _shown = Host.Show();
        Assert.Contains("LegPrice: text \"7\"", _shown);
        Assert.Contains("ArmPrice: text \"13\"", _shown);
        Assert.Contains("LegAmount: text \"2\"", _shown);
    }

    [Fact]
    public void SellTabOpensAndClosesAndSellsNothingPastTheStock()
    {
        Stock(1, 0, 0);
        Assert.Contains("SellTab: panel", Host.Show());
        int _money = EconomyManager.instance.m_Money;

        // Two is more than the single leg in stock, so nothing at all is sold: money and stock
        // stay unchanged.
        Play.Run("set SellAmount 2", "press SellLeg");
        Assert.Equal(_money, EconomyManager.instance.m_Money);
        Assert.Equal(1, StorageManager.Instance.GetAmount(ItemTypes.robotLeg));

        Play.Run("press SellTabButton");
        Assert.DoesNotContain("SellTab: panel", Host.Show());
    }

    [Fact]
    public void StoreMechTurnsALegAnArmAndAHeadIntoAFullMech()
    {
        // Two arms are stocked so that the counts show one of each part being used: legs 1→0, arms
        // 2→1, heads 1→0.
        Stock(1, 2, 1);
        Play.Run("press StoreMech");

        Assert.Equal(1, StorageManager.Instance.GetAmount(ItemTypes.fullMech));
        Assert.Equal(new[] { 0, 1, 0 }, new[] { Play.At<Storage>(0, 9).AmountInStorage, Play.At<Storage>(2, 9).AmountInStorage, Play.At<Storage>(4, 9).AmountInStorage });
        Assert.Contains("MechAmount: text \"1\"", Host.Show());
    }

    [Fact]
    public void SellTabPaysOnceForEachHeadAndMechSold()
    {
        Stock(1, 1, 2);
        Play.Run("press StoreMech", "set SellAmount 1");
        int _money = EconomyManager.instance.m_Money;

        Play.Run("press SellHead", "press SellMech");

        // The head pays 9 and the mech pays 50, each exactly once.
        Assert.Equal(_money + 9 + 50, EconomyManager.instance.m_Money);
        Assert.Equal(0, StorageManager.Instance.GetAmount(ItemTypes.robotHead));
        Assert.Equal(0, StorageManager.Instance.GetAmount(ItemTypes.fullMech));
    }

    [Fact]
    public void StoreMechNeedsAFullMechStorage()
    {
        // Without the mech storage at (6,9), no mech is made and the leg stays in stock.
        Stock(1, 1, 1, false);
        Play.Run("press StoreMech");

        Assert.Equal(0, StorageManager.Instance.GetAmount(ItemTypes.fullMech));
        Assert.Equal(1, StorageManager.Instance.GetAmount(ItemTypes.robotLeg));
    }

    [Fact]
    public void DebugKeyBAddsPartsToTheTabsCounts()
    {
        Play.Free("key B", "press SellTabButton", "set SellAmount 1", "press SellArm");

        // After key B adds parts, selling one arm pays 9 on top of the starting 1000.
        Assert.Equal(1009, EconomyManager.instance.m_Money);
    }

    [Fact]
    public void StockIsTrimmedToTheStoragesAndNeverGoesUnderZero()
    {
        Stock(0, 0, 0);
        Play.Run("press ArmStorage", "click 3 9");
        StorageManager.Instance.AddToStorages(ItemTypes.robotArm, 75);
        StorageManager.Instance.UpdateStorages();
        // The two arm storages take 60 of the 75 added, 30 each. Destroying the one at (3,9)
        // leaves 30, and removing 100 from 30 stops at 0.
        Assert.Equal(60, StorageManager.Instance.GetAmount(ItemTypes.robotArm));

        Play.Run("press DestroyTool", "click 3 9");
        Assert.Equal(30, StorageManager.Instance.GetAmount(ItemTypes.robotArm));

        StorageManager.Instance.RemoveAmountOfStorage(ItemTypes.robotArm, 100);
        Assert.Equal(0, StorageManager.Instance.GetAmount(ItemTypes.robotArm));
    }

    [Fact]
    public void PricesFallOnSaleRiseForTheOthersAndStayInTheirBounds()
    {
        Play.Free();
        EconomyManager _economy = EconomyManager.instance;
        _economy.SellMech();
        // Selling a mech pays 45 and leaves its price at 45, and each other part's price rises
        // from 10 to 11.
        Assert.Equal(new[] { 45, 11, 11, 11 }, new[] { _economy.mech_value, _economy.arm_Value, _economy.leg_Value, _economy.head_Value });
        Assert.Equal(1045, _economy.m_Money);

        // Thirty head sales push the prices to their bounds: the head price falls no lower than 1,
        // the arm price rises no higher than 20 and the mech price no higher than 100.
        for (int i = 0; i < 30; i++)
        {
            _economy.SellHead();
        }
        Play.Run("wait 0.1");
        Assert.Equal(1, _economy.head_Value);
        Assert.Equal(20, _economy.arm_Value);
        Assert.Equal(100, _economy.mech_value);
    }

    [Fact]
    public void ContractIsOfferedAcceptedAndDeliveredForItsReward()
    {
        Stock(5, 5, 0);
        // After 31 seconds an offer has been made, so the contract UI's animator last received the
        // Open trigger.
        Play.Run("wait 31");
        Assert.Contains("last trigger Open", Host.Show());

        Play.Run("press ContractOpen");
        string _shown = Host.Show();
        Assert.Contains("ExpirationText: text \"10\"", _shown);
        Assert.Contains("ContractRequirements: text \"Make", _shown);
        Contract _contract = Play.Field<Contract>(ContractUI.instance, "_latestContract");
        int _money = EconomyManager.instance.m_Money;

        Play.Run("press Accept", "wait 2");
        Assert.DoesNotContain("Accept: button", Host.Show());
        // Two seconds after accepting, the timer text shows contractTime - 2.
        Assert.Contains("ContractTimer: text \"Time left: " + (_contract.contractTime - 2), Host.Show());

        Play.Run("press Deliver");
        // Delivering pays moneyEarned and takes requiredMechPartAmount of the required part out of
        // the 5 stocked.
        Assert.Equal(_money + _contract.moneyEarned, EconomyManager.instance.m_Money);
        Assert.Equal(5 - _contract.requiredMechPartAmount, StorageManager.Instance.GetAmount(_contract.requiredMechPart));
        Assert.False(ContractManager.instance.contractActive);
    }

    [Fact]
    public void ContractOfferDeclinesByItselfWhenItExpires()
    {
        // The offer shows 10 as its expiration, so after 10.1 seconds without an answer it is gone
        // and no contract is active.
        Play.Free("wait 31", "press ContractOpen", "wait 10.1");

        Assert.DoesNotContain("Accept: button", Host.Show());
        Assert.False(ContractManager.instance.contractActive);
    }

    [Fact]
    public void FailedContractCostsAQuarterOfTheRewardAndDropsThePrice()
    {
        Play.Free("wait 31", "press ContractOpen", "press Accept");
        Contract _contract = Play.Field<Contract>(ContractUI.instance, "_latestContract");
        int _money = EconomyManager.instance.m_Money;
        Play.Run("wait " + (_contract.contractTime + 1));

        // A failed contract costs a quarter of its reward, and it lowers the required part's
        // price, leg or arm, to 9.
        Assert.Equal(_money - _contract.moneyEarned / 4, EconomyManager.instance.m_Money);
        Assert.Equal(9, _contract.requiredMechPart == ItemTypes.robotLeg ? EconomyManager.instance.leg_Value : EconomyManager.instance.arm_Value);
        Assert.DoesNotContain("Deliver: button", Host.Show());
    }

    [Fact]
    public void TaxTakesTheSumOfTheBuildingsTaxPricesWhenItsCountdownEnds()
    {
        Play.Free("press BuildTool", "press Converter", "click 0 0", "press ConveyerBelt", "click 5 5", "wait 1");
        Assert.Contains("TaxTimer: text \"59\"", Host.Show());
        // The converter's tax of 10 plus the belt's 1 makes 11, and one second in the countdown
        // reads 59.
        Assert.Equal(11f, TaxManager.Instance.TaxAmountTotal);

        Play.Run("wait 59");
        // At 60 seconds the tax is paid: 1000 less 110 for the two buildings less 11 tax. The
        // countdown then starts again at 60.
        Assert.Equal(1000 - 110 - 11, EconomyManager.instance.m_Money);
        Assert.Contains("TaxTimer: text \"60\"", Host.Show());
    }

    [Fact]
    public void MoneyTextCountsTowardTheBalanceAndThePerMinuteTextShowsTheChange()
    {
        Play.Free("wait 1");
        Assert.Contains("MoneyPerMinute: text \"+$", Host.Show());
        // One second in, the per-minute text shows a gain of $15 in green. By 23 seconds the money
        // text has reached $1000 and the change reads $0.
        Assert.Contains("MoneyPerMinute: text \"+$15\" green", Host.Show());

        Play.Run("wait 22");
        Assert.Contains("Money: text \"$1000\"", Host.Show());
        Assert.Contains("MoneyPerMinute: text \"$0\"", Host.Show());

        Play.Run("press BuildTool", "press Converter", "click 0 0", "click 1 1", "click 2 2", "wait 1");
        // Three converters cost 300, after which the per-minute text shows a loss of $4 or $5 in
        // red.
        Assert.Matches("MoneyPerMinute: text \"-\\$[45]\" red", Host.Show());
    }
}
