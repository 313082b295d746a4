/*
 * Wraps the server's item operations as queued asynchronous calls and loads item data at start-up.
 * InitSession binds the item proxy as the item facet of the role proxy. Load builds an ItemData,
 * loads its configuration and publishes it on GameDataManager. Each request writes its arguments
 * in the operation's parameter order inside prepare and returns the item proxy read at prepare
 * time. On reply, it calls the success callback with whatever the operation returns.
 */
using XSanGo.Protocol;
using com.XSanGo.Protocol;

public class ItemSession
{
    internal static bool InitSession(GameSession gameSession)
    {
        gameSession.item = gameSession.role.ice_facet<ItemPrx>("item");
        return true;
    }

    internal static System.Collections.IEnumerator Load(GameSession gameSession, GameSession.InitExceptionCallback expCallback)
    {
        // The new ItemData is assigned to GameDataManager only after LoadConfig has returned.
        ItemData item = new ItemData();
        item.LoadConfig();
        GameDataManager.Instance.itemData = item;
        yield return null;
    }

    public static void sale(string id, int count, Callback_Item_sale successCallback, Ice.ExceptionCallback expCallback)
    {
        // Sends id then count; the reply carries no data.
        AsyncTask task = GameSession.CreateAsyncTask("sale", 3);

        task.prepare = (stream) =>
        {
            stream.writeString(id);
            stream.writeInt(count);
            return GameSession.Instance.item;
        };

        task.eventResponse = (stream) =>
        {
            successCallback();
            return;
        };
        GameSession.Instance.queueAsyncTask(task);
    }

    public static void useItem(string id, int count, string parameter, Callback_Item_useItem successCallback)
    {
        AsyncTask task = GameSession.CreateAsyncTask("useItem", 3);
        task.prepare = (stream) =>
        {
            stream.writeString(id);
            stream.writeInt(count);
            stream.writeString(parameter);
            return GameSession.Instance.item;
        };

        task.eventResponse = (stream) =>
        {
            successCallback();
            return;
        };
        GameSession.Instance.queueAsyncTask(task);
    }

    public static void useItemForLua(string id, int count, string parameter, SLua.LuaFunction successCallback)
    {
        // Same useItem operation and wire layout as useItem, but completion goes to a Lua
        // function, which may be null; vcall invokes it with no arguments.
        AsyncTask task = GameSession.CreateAsyncTask("useItem", 3);
        task.prepare = (stream) =>
        {
            stream.writeString(id);
            stream.writeInt(count);
            stream.writeString(parameter);
            return GameSession.Instance.item;
        };

        task.eventResponse = (stream) =>
        {
            if (successCallback != null)
            {
                successCallback.vcall();
            }
            return;
        };
        GameSession.Instance.queueAsyncTask(task);
    }

    public static void useChestItem(string id, int count, Callback_Item_useChestItem successCallback)
    {
        AsyncTask task = GameSession.CreateAsyncTask("useChestItem", 3);
        task.prepare = (stream) =>
        {
            stream.writeString(id);
            stream.writeInt(count);
            return GameSession.Instance.item;
        };

        task.eventResponse = (stream) =>
        {
            // The reply is a sequence of ItemView read from the stream and handed to
            // successCallback.
            successCallback(stream.readSeq<ItemView>());
            return;
        };
        GameSession.Instance.queueAsyncTask(task);
    }
}
