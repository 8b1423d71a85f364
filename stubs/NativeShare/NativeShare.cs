// Stands in for Native Share (NativeShare), sharing files and text through the device's share sheet. This machine has
// no share sheet: what is set is kept, and Share() hands it to no other app.
using System.Collections.Generic;

public class NativeShare
{
	private readonly List<string> files = new List<string>();
	private string title;
	private string subject;
	private string text;

	public NativeShare AddFile(string filePath)
	{
		files.Add(filePath);
		return this;
	}

	public NativeShare SetTitle(string title)
	{
		this.title = title;
		return this;
	}

	public NativeShare SetSubject(string subject)
	{
		this.subject = subject;
		return this;
	}

	public NativeShare SetText(string text)
	{
		this.text = text;
		return this;
	}

	public void Share()
	{
	}
}
