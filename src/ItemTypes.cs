/*
 * Every kind of item: the robot parts first, in the order that SellTabUI's part counts and
 * ContractManager follow, then the raw items that the generators make.
 */
public enum ItemTypes
{
    robotLeg,
    robotArm,
    robotHead,
    fullMech,
    metal,
    circuitBoard,
    bluePrint
}
