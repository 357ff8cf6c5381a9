/// <summary>Achievement action: a box opened (context "chestOpen", "chestCategory").</summary>
public class open_chest
{
}
