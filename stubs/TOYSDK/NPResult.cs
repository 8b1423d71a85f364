// Stands in for the TOY SDK (NP account sign-in, billing, push): an answer to a request, as the phone side hands it over.
namespace WELVIVIK
{
using SimpleJSON;

public class NPResult {
	public int errorCode;
	public NPRequestTypeTag requestTag;
	public JSONNode resultJson;

	public NPResult(NPRequestTypeTag requestTag, NPErrorCode errorCode, JSONObject result) {
		this.requestTag = requestTag;
		this.errorCode = (int)errorCode;
		JSONObject json = new JSONObject();
		json.Add("result", result);
		resultJson = json;
	}
}
}
