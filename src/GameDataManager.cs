/// <summary>Game data loaded for the current session, and the flags the login screen clears.</summary>
public class GameDataManager
{
    public static readonly GameDataManager Instance = new GameDataManager();

    public ItemData itemData;
    public bool needShowformationBuffChange;
    public bool canDoUpgradeAward;
    public bool canDoActivityVIP;
    public bool canDoActivityRecall;
    public bool canDoActivityAdmire;
    public bool canDoActivityCharge;
    public bool canDoActivityConsume;
    public bool hasFactionApply;
    public bool canDoActivityInvite;

    /// <summary>Drops the loaded data; the next session loads it again.</summary>
    public void Dispose()
    {
        itemData = null;
    }
}
