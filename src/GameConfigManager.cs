/// <summary>Configs read from the static data; Dispose replaces them with empty ones.</summary>
public class GameConfigManager
{
    public static readonly GameConfigManager Instance = new GameConfigManager();

    public YuanfenConfig yuanfenConfig = new YuanfenConfig();
    public NotifyConfig notifyConfig = new NotifyConfig();

    public void Dispose()
    {
        yuanfenConfig = new YuanfenConfig();
        notifyConfig = new NotifyConfig();
    }
}
