// The project's namespace Golf.MessageBody: ClubsManager imports it and uses nothing from it (the messages are in golf); declared here so the using resolves.
namespace Golf.MessageBody
{
}
