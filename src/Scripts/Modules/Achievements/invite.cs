/// <summary>Achievement action: friends invited on Facebook (context "friendsCount").</summary>
public class invite
{
}
