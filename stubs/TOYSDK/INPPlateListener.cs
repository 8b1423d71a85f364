// Stands in for the TOY SDK (NP account sign-in, billing, push): the listener of its customer-service plate (no screen here).
namespace WELVIVIK
{
public interface INPPlateListener {
}
}
