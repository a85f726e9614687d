// Stand-in for the game's server client (zaltanix.coreserver), plain: calls answer at once, time is this machine's clock.
using System;

namespace zaltanix.coreserver.calls
{
    public abstract class ServerCall
    {
        // Set by a test to answer as a server that can't be reached.
        public static bool Unreachable;

        public abstract void Call(Action<ServerCall> onSuccess, Action<ServerCall> onError);
    }

    public class CallFactory
    {
        public T Create<T>() where T : ServerCall, new() => new T();
    }
}

namespace zaltanix.coreserver.calls.quests
{
    public class CallQuestsClaim : zaltanix.coreserver.calls.ServerCall
    {
        public string QuestGroup;
        public string QuestId;
        public string QuestTemplateId;

        public override void Call(Action<ServerCall> onSuccess, Action<ServerCall> onError)
        {
            if (Unreachable) onError?.Invoke(this);
            else onSuccess?.Invoke(this);
        }
    }
}

namespace zaltanix.coreserver.controllers
{
    public class ServerTimeController
    {
        public long GetServerTimestamp() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }
}
