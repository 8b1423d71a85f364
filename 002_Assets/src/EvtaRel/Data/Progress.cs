/*
 * Four progress stages, numbered 0 to 3 in declaration order, with Developing at zero.
 */
namespace EvtaRel.Data
{
  public enum Progress
  {
    Developing
    ,Balancing
    ,Testing
    ,Completed
  }
}
