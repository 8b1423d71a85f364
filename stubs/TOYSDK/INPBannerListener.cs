// Stands in for the TOY SDK (NP account sign-in, billing, push): the listener of its banners (none are published here).
namespace WELVIVIK
{
public interface INPBannerListener {
}
}
