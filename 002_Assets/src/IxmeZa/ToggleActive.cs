/*
 * Whether something becomes active when a value is true or when it is false.
 */
namespace IxmeZa
{
  public enum ToggleActive
  {
    WhenTrue
    ,WhenFalse
  }
}
