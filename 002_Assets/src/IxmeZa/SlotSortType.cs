/*
 * Seven slot sort orders, with NearFromOrigin at zero as the default value.
 */
namespace IxmeZa
{
  public enum SlotSortType
  {
    NearFromOrigin
    ,FarFromOrigin
    ,ClockwiseAroundOrigin
    ,NearFromOriginColumn
    ,NearFromOriginRow
    ,Column
    ,Row
  }
}
