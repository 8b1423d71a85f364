/*
 * Empty request and reply for the RankingPVP_Accept call; neither has fields.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Silvervine.Core.NET;
using DrasaBex;
using EvtaRel;
using ClientMV;

namespace ClientMV.Protocol
{
	public class RankingPVP_Accept
	{
		public class Arg : IJsonMessage
		{
		}

		public class Ret : IJsonMessage
		{
		}
	}
}
