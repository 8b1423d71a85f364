/*
 * Turns a JSON array message into a typed friend notification: element 0 picks the subclass, and
 * element 1 becomes its Name. Parse is the only entry point, and the subclasses just hold the
 * name.
 */
using System;
using Melvezo;
using Newtonsoft.Json.Linq;

namespace ClientMV
{
  public class FriendMessage : MessageBase
  {
    public FriendMessage()
    {
    }

    public static FriendMessage Parse(string msg)
    {
      JArray jarray = JArray.Parse(msg);
      string msgtype = jarray[0].Value<string>();
      // This is an exact, case-sensitive match. For example, ["invited","ann"] yields a
      // FriendInvitedMessage named "ann", and any other type string throws.
      if (msgtype == "invited")
      {
        return new FriendInvitedMessage(jarray[1].Value<string>());
      }
      else if (msgtype == "accepted")
      {
        return new FriendAcceptedMessage(jarray[1].Value<string>());
      }
      else
      {
        throw new Exception("알 수 없는 메시지 타입");
      }
    }
  }

  public class FriendInvitedMessage : FriendMessage
  {
    public FriendInvitedMessage(string name)
    {
      Name = name;
    }

    public string Name { get; internal set; }
  }

  public class FriendAcceptedMessage : FriendMessage
  {
    public FriendAcceptedMessage(string name)
    {
      Name = name;
    }

    public string Name { get; internal set; }
  }
}
