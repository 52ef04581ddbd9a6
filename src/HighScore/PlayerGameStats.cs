/*
 * Holds one player's stats for a single game, which PlayerCareerStats.AddGameStats later adds into
 * the career totals, and maps each stat to an XML attribute for serialization.
 */
using System;
using System.Xml.Serialization;

[Serializable()]
public class PlayerGameStats
{
	/// <summary>
	/// The live player reference is left out of the XML output.
	/// </summary>
	[XmlIgnore()]
	public FP_Controller_Base player;
	
	//Pass and Reception
	[XmlAttribute("completions")]
	public int completions;
	[XmlAttribute("attempts")]
	public int attempts;
	[XmlAttribute("interceptions")]
	public int interceptions;
	[XmlAttribute("passingYards")]
	public float passingYards;
	[XmlAttribute("passingTDs")]
	public int passingTDs;
	
	//Reception
	[XmlAttribute("receptions")]
	public int receptions;
	[XmlAttribute("receivingYards")]
	public float receivingYards;
	[XmlAttribute("receivingTDs")]
	public int receivingTDs;
	[XmlAttribute("longestReception")]
	public float longestReception;
	[XmlAttribute("yardsAfterCatch")]
	public float yardsAfterCatch;
	
	//Rushing
	[XmlAttribute("rushingAttempts")]
	public int rushingAttempts;
	[XmlAttribute("longestRush")]
	public float longestRush;
	[XmlAttribute("rushingYards")]
	public float rushingYards;
	[XmlAttribute("rushingTDs")]
	public float rushingTDs;
	
	
	[XmlIgnore()]
	public float YPC { 
		get { 
			// Returns 0 when there are fewer than one attempt, so it never divides by zero.
			return rushingAttempts < 1 ? 0 : rushingYards / rushingAttempts;
		}
	}
	
}
