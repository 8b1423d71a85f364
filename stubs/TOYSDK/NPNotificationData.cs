// Stands in for the TOY SDK (NP account sign-in, billing, push): a local notification to schedule.
namespace WELVIVIK
{
using System;

public class NPNotificationData {
	public int id;
	public String message;
	public String title;
	public NPNotificationTime time;
	public int type;

	public NPNotificationData(int id, String message, String title, NPNotificationTime time, int type) {
		this.id = id;
		this.message = message;
		this.title = title;
		this.time = time;
		this.type = type;
	}
}
}
