/*
 * Wraps the server's hero operations as queued asynchronous calls. InitSession binds the session's
 * hero proxy, and Load loads all yuanfen entries once during start-up. Every request method
 * follows one pattern. GameSession.CreateAsyncTask names the remote operation. The prepare lambda
 * writes the arguments onto the outgoing stream and returns the proxy to call. eventResponse
 * decodes the reply and hands it to the caller's callback, and queueAsyncTask puts the task on the
 * session's queue. The proxy is read inside prepare, not when the method is called, so InitSession
 * must have run before a queued task is prepared.
 */
using XSanGo.Protocol;
using com.XSanGo.Protocol;

public class HeroSession 
{
	internal static bool InitSession(GameSession gameSession) {
		// ice_facet returns a proxy to the named facet of the same Ice object as role, so role
		// must already be set on the session when this runs.
		gameSession.hero = gameSession.role.ice_facet<HeroPrx>("hero");
		return true;
	}

	/// <summary>
	/// Loads synchronously, then yields a single null so the driving coroutine continues on its
	/// next step.
	/// </summary>
	internal static System.Collections.IEnumerator Load(GameSession gameSession, GameSession.InitExceptionCallback expCallback) {
		GameConfigManager.Instance.yuanfenConfig.LoadAllYuanfen();
		yield return null;
	}

	public static void OnRoleInited(RoleView[] roleViews) {
	}
	// 召唤武将
	public static void SummonHero(int tmpID, Callback_Hero_summonHero onSuc) {
		// The operation name must match the server's operation, and the writes in prepare must
		// follow that operation's parameter order and types: here, one int.
		AsyncTask task = GameSession.CreateAsyncTask("summonHero", 3);
		task.prepare = (stream) => {
			stream.writeInt(tmpID);
			return GameSession.Instance.hero;
		};

		// Decodes the reply as one HeroView and passes it on; onSuc is called directly, so it must
		// not be null.
		task.eventResponse = (stream) => {
			var obj = new HeroView();
			obj.__read(stream);
			onSuc(obj);
			return;
		};

		GameSession.Instance.queueAsyncTask(task);
	}

	// 更换装备
	public static void SetHeroEquip(string heroId, string equipId, Callback_Hero_setHeroEquip onSuc) {	// 武将id, 装备id		
		// Writes the hero id and then the equip id, so swapping the arguments sends each value in
		// the other's slot; the reply carries no data.
		AsyncTask task = GameSession.CreateAsyncTask("setHeroEquip", 3);
		task.prepare = (stream) => {
			stream.writeString(heroId);
			stream.writeString(equipId);
			return GameSession.Instance.hero;
		};		

		task.eventResponse = (stream) => {
			onSuc();
			return;
		};	

		GameSession.Instance.queueAsyncTask(task);
	}

	public static void removeHeroEquip(string heroId, string equipId, Callback_Hero_removeHeroEquip onSuc) {
		// Same wire layout as SetHeroEquip, hero id then equip id, under the removeHeroEquip
		// operation.
		AsyncTask task = GameSession.CreateAsyncTask("removeHeroEquip", 3);
		task.prepare = (stream) => {
			stream.writeString(heroId);
			stream.writeString(equipId);
			return GameSession.Instance.hero;
		};

		task.eventResponse = (stream) => {
			onSuc();
			return;
		};

		GameSession.Instance.queueAsyncTask(task);
	}

	public static void heroStarUp(string heroId, Callback_Hero_heroStarUp onSuc) {
		// 武将ID
		AsyncTask task = GameSession.CreateAsyncTask("heroStarUp", 3);
		task.prepare = (stream) => {
			stream.writeString(heroId);
			return GameSession.Instance.hero;
		};

		task.eventResponse = (stream) => {
			onSuc();
			return;
		};

		GameSession.Instance.queueAsyncTask(task);
	}

	public static void heroColorUp(string heroId, Callback_Hero_heroColorUp onSuc) {	// 返回物品剩余的数量
		// 武将ID
		AsyncTask task = GameSession.CreateAsyncTask("heroColorUp", 3);
		task.prepare = (stream) => {
			stream.writeString(heroId);
			return GameSession.Instance.hero;
		};

		task.eventResponse = (stream) => {
			// The reply is decoded as a sequence of ItemView read from the stream, and onSuc
			// receives that sequence.
			onSuc(stream.readSeq<ItemView>());
			return;
		};

		GameSession.Instance.queueAsyncTask(task);
	}
        //设置武将基性格(盟友)
	public static void setHeroAttendant(string heroId, byte pos, string attendantId, Callback_Hero_setHeroAttendant onSuc) {
		// 武将ID，位置，基性格ID
		AsyncTask task = GameSession.CreateAsyncTask("setHeroAttendant", 3);
		task.prepare = (stream) => {
			stream.writeString(heroId);
			// pos is written as a single byte, so only values 0 to 255 can be sent.
			stream.writeByte(pos);
			stream.writeString(attendantId);
			return GameSession.Instance.hero;
		};

		task.eventResponse = (stream) => {
			onSuc();
			return;
		};

		GameSession.Instance.queueAsyncTask(task);
	}

	//随机获取武将基性格(盟友)
	public static void resetAttendant(string heroId, byte pos, Callback_Hero_resetAttendant onSuc) {
		// 武将ID，位置
		AsyncTask task = GameSession.CreateAsyncTask("resetAttendant", 3);
		task.prepare = (stream) => {
			stream.writeString(heroId);
			stream.writeByte(pos);
			return GameSession.Instance.hero;
		};

		task.eventResponse = (stream) => {
			// The reply is one AttendantView, read in place from the stream.
			AttendantView attendant = new AttendantView();
			attendant.__read(stream);
			onSuc(attendant);
			return;
		};

		GameSession.Instance.queueAsyncTask(task);
	}

    //技能获取点数时间间隔
	public static void getSkillPointInterval(Callback_Hero_getSkillPointInterval onSuc) {
		// no parameter
		AsyncTask task = GameSession.CreateAsyncTask("getSkillPointInterval", 3);
		// No arguments are written; only the operation name and the returned proxy identify the
		// call.
		task.prepare = (stream) => {
			return GameSession.Instance.hero;
		};

		task.eventResponse = (stream) => {
			// The reply is a single int, passed to onSuc unchanged.
			onSuc(stream.readInt());
			return;
		};

		GameSession.Instance.queueAsyncTask(task);
	}

	//获取武将技能界面
	public static void getHeroSkillView(Callback_Hero_getHeroSkillView onSuc) {
		// no parameter
		AsyncTask task = GameSession.CreateAsyncTask("getHeroSkillView", 3);
		task.prepare = (stream) => {
			return GameSession.Instance.hero;
		};

		task.eventResponse = (stream) => {
			HeroSkillPointView obj = new HeroSkillPointView();
			obj.__read(stream);
			onSuc(obj);
			return;
		};

		GameSession.Instance.queueAsyncTask(task);
	}

	//武将位置技能升级
	public static void heroSkillLevelUp(string heroID, int skillID, int upLevel, Callback_Hero_heroSkillLevelUp onSuc) {
		AsyncTask task = GameSession.CreateAsyncTask("heroSkillLevelUp", 3);
		// Wire order: the hero id string, then skillID and upLevel as ints.
		task.prepare = (stream) => {
			stream.writeString(heroID);
			stream.writeInt(skillID);
			stream.writeInt(upLevel);
			return GameSession.Instance.hero;
		};

		task.eventResponse = (stream) => {
			onSuc();
			return;
		};

		GameSession.Instance.queueAsyncTask(task);
	}
		
	//购买技能点数
	public static void buyHeroSkillPoint(Callback_Hero_buyHeroSkillPoint onSuc) {
		AsyncTask task = GameSession.CreateAsyncTask("buyHeroSkillPoint", 3);
		task.prepare = (stream) => {			
			return GameSession.Instance.hero;
		};

		task.eventResponse = (stream) => {
			onSuc();
			return;
		};

		GameSession.Instance.queueAsyncTask(task);
	}

	//激活缘分
	public static void activeHeroRelation(string heroId, int orignalRelationId, int level, Callback_Hero_heroRelationLevelUp onSuc) {
		// Writes heroId, then orignalRelationId and level as ints; the reply is empty, so onSuc
		// only signals completion.
		AsyncTask task = GameSession.CreateAsyncTask("activeHeroRelation", 3);
		task.prepare = (stream) => {
			stream.writeString(heroId);
			stream.writeInt(orignalRelationId);
			stream.writeInt(level);
			return GameSession.Instance.hero;
		};

		task.eventResponse = (stream) => {
			onSuc();
			return;
		};

		GameSession.Instance.queueAsyncTask(task);
	}
}
