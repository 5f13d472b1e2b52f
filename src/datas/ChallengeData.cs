
/*
 * Defines an empty ChallengeData type with only a constructor.
 */
namespace datas
{
	public class ChallengeData
	{
		public ChallengeData ()
		{

		}
	}
}
