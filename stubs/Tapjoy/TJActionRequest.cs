// Stands in for the Tapjoy SDK: a request that placement content makes of the game (such as a purchase).
namespace TapjoyUnity
{
public class TJActionRequest {
}
}
