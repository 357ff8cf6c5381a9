// Stand-in for Log: Connection.cs aliases Log.Logger and PhysicsManager imports Log, but neither calls anything on it.
namespace Log
{
    public static class Logger
    {
    }
}
