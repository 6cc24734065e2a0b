/*
 * Maps each RelationshipState value to the label shown in the interface, as an extension method so
 * callers can write state.ToDisplayString().
 */
using System;
using Archmage.Utility.Unity;

namespace Archmage.UI
{
	public static class EnumText
	{
		public static string ToDisplayString(this RelationshipState relationshipState)
		{
			// Multi-word states get spaced labels, such as NoOpinion to "No Opinion". A value
			// outside the listed members, such as an integer cast to the enum, throws
			// ArgumentOutOfRangeException instead of returning a fallback label.
			return relationshipState switch
			{
				RelationshipState.None => "None",
				RelationshipState.Any => "Any",
				RelationshipState.Loathe => "Loathe",
				RelationshipState.Hate => "Hate",
				RelationshipState.Despise => "Despise",
				RelationshipState.Disapprove => "Disapprove",
				RelationshipState.Ambivalent => "Ambivalent",
				RelationshipState.NoOpinion => "No Opinion",
				RelationshipState.Acquaintance => "Acquaintance",
				RelationshipState.CasualFriend => "Casual Friend",
				RelationshipState.GoodFriend => "Good Friend",
				RelationshipState.CloseFriend => "Close Friend",
				RelationshipState.BestFriend => "Best Friend",
				_ => throw new ArgumentOutOfRangeException(nameof(relationshipState), relationshipState, null)
			};
		}
	}
}
