// Stand-in for the game's server: marks a method of Server as the reply to one request type.
using System;

namespace GameServer
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ReplyAttribute : Attribute
    {
        public readonly golf.req.type_enum Type;

        public ReplyAttribute(golf.req.type_enum type)
        {
            Type = type;
        }
    }
}
