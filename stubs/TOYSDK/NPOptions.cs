// Stands in for the TOY SDK (NP account sign-in, billing, push): the sign-in options.
namespace WELVIVIK
{
using System.Collections.Generic;

public class NPOptions {
	public List<NPLoginType> DefaultLoginTypeList { get; set; }

	private bool ngsmEnabled;
	private bool googleSignInInsteadOfGcidLogin;

	public void setNgsmEnabled(bool enabled) {
		ngsmEnabled = enabled;
	}

	public void setGoogleSignInInsteadOfGcidLogin(bool enabled) {
		googleSignInInsteadOfGcidLogin = enabled;
	}
}
}
