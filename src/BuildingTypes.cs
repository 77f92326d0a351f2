/*
 * One value per kind of building; the tutorial tips unlock the building buttons by these.
 */
public enum BuildingTypes
{
    MetalGenerator,
    CircuitBoardGenerator,
    BluePrintGenerator,
    ConveyerBelt,
    Spliter,
    Converter,
    Storage
}
