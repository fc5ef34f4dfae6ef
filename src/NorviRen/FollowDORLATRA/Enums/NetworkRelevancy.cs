/*
 * Two relevance levels for network updates: Important or None.
 */
namespace NorviRen.FollowDORLATRA.Enums
{
    public enum NetworkRelevancy
    {
        Important,
        None
    }
}
