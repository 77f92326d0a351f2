using Xunit;

public class FactoryTests
{
    [Fact]
    public void GeneratorHandsItsItemToTheBeltItFaces()
    {
        Play.Free("press BuildTool", "key R", "press MetalGenerator", "click 0 0", "press ConveyerBelt", "click 1 0", "click 2 0", "wait 2.1");

        ConveyerBelt _belt = GridManager.Instance.theGrid[1, 0].buildingobject.GetComponent<ConveyerBelt>();
        Assert.Single(_belt.Item);
        Assert.Equal(ItemTypes.metal, _belt.Item[0].GetComponent<Item>().myitemType);
    }
}
