// Stands in for the TOY SDK (NP account sign-in, billing, push): the listener its requests answer to.
namespace WELVIVIK
{
public interface INPListener {
	void OnResult(NPResult npResult);
}
}
