/*
 * Declares the card alignments (hero, villain, neutral) and five side categories.
 */
using Newtonsoft.Json;


namespace EvtaRel.Data
{
	public enum Alignment
	{
		Hero,
		Villain,
		Neutral,
	}

	public enum Side
	{
		General,
		Tech,
		Enhanced,
		Mystic,
		Cosmic,
	}
}
