// Tutorial step: the first match, played against a bot.
public class MatchWithBotFirstGameplay
{
}
