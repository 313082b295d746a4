// Stand-in for the game server: the role object at "role" on TCP (Ice stand-in), with its "hero" and "item" facets and a small in-memory state per account.
using System.Collections.Concurrent;
using System.Collections.Generic;
using com.XSanGo.Protocol;

public static class GameServer
{
    const string Material = "1001", Chest = "2001", ChestGift = "3001";
    static Ice.Communicator communicator;

    class Role
    {
        public Dictionary<string, HeroView> heroes = new Dictionary<string, HeroView>();
        public Dictionary<string, HashSet<string>> equips = new Dictionary<string, HashSet<string>>();
        public Dictionary<string, int> items = new Dictionary<string, int> { { Material, 10 }, { Chest, 5 }, { ChestGift, 20 } };
        public int skillPoints = 5;
        public int serial;
    }

    static readonly ConcurrentDictionary<string, Role> roles = new ConcurrentDictionary<string, Role>();
    static readonly ConcurrentDictionary<object, string> logins = new ConcurrentDictionary<object, string>(); // connection -> account

    public static void Start(int port)
    {
        lock (roles)
        {
            if (communicator != null) return;
            communicator = Ice.Util.initialize();
            Ice.ObjectAdapter adapter = communicator.createObjectAdapterWithEndpoints("Game", "tcp -h 127.0.0.1 -p " + port);
            adapter.add(new RoleServant(), "role");
            adapter.activate();
        }
    }

    class RoleServant : Ice.Blobject
    {
        public override bool ice_invoke(byte[] inParams, out byte[] outParams, Ice.Current current)
        {
            Ice.InputStream args = new Ice.InputStream(inParams);
            Ice.OutputStream reply = new Ice.OutputStream();
            string error;
            if (current.facet == "" && current.operation == "login")
            {
                error = Login(args.readString(), args.readString(), current.con, reply);
            }
            else
            {
                string account;
                if (!logins.TryGetValue(current.con, out account)) error = "not logged in";
                else
                {
                    Role role = roles.GetOrAdd(account, a => new Role());
                    lock (role) error = current.facet == "hero" ? Hero(role, current.operation, args, reply)
                        : current.facet == "item" ? Item(role, current.operation, args, reply) : "no facet " + current.facet;
                }
            }
            if (error != null)
            {
                reply = new Ice.OutputStream();
                reply.writeString(error);
            }
            outParams = reply.finished();
            return error == null;
        }
    }

    static string Login(string uid, string token, object con, Ice.OutputStream reply)
    {
        string account;
        if (!LoginServer.Tokens.TryGetValue(token, out account) || account != uid) return "invalid token";
        logins[con] = uid;
        reply.writeSeq(new[] { new RoleView { id = "role_" + uid, name = uid } });
        return null;
    }

    /// <summary>null when done (the reply written), else the error text.</summary>
    static string Hero(Role role, string op, Ice.InputStream args, Ice.OutputStream reply)
    {
        if (op == "summonHero")
        {
            HeroView hero = new HeroView { id = "hero_" + ++role.serial, templateId = args.readInt() };
            role.heroes[hero.id] = hero;
            role.equips[hero.id] = new HashSet<string>();
            hero.__write(reply);
            return null;
        }
        if (op == "getSkillPointInterval") { reply.writeInt(300); return null; }
        if (op == "getHeroSkillView") { new HeroSkillPointView { point = role.skillPoints }.__write(reply); return null; }
        if (op == "buyHeroSkillPoint") { role.skillPoints += 10; return null; }
        string heroId = args.readString();
        if (!role.heroes.ContainsKey(heroId)) return "no hero " + heroId;
        switch (op)
        {
            case "setHeroEquip":
                role.equips[heroId].Add(args.readString());
                return null;
            case "removeHeroEquip":
                return role.equips[heroId].Remove(args.readString()) ? null : "not equipped";
            case "heroStarUp":
            case "setHeroAttendant":
            case "activeHeroRelation":
                return null;
            case "heroColorUp":
                string error = Take(role, Material, 1);
                if (error == null) reply.writeSeq(new[] { new ItemView { id = Material, num = role.items[Material] } });
                return error;
            case "resetAttendant":
                new AttendantView { pos = args.readByte(), id = "attendant_" + ++role.serial }.__write(reply);
                return null;
            case "heroSkillLevelUp":
                args.readInt(); // skill id
                int points = args.readInt();
                if (points < 1 || points > role.skillPoints) return "not enough skill points";
                role.skillPoints -= points;
                return null;
        }
        return "no operation " + op;
    }

    static string Item(Role role, string op, Ice.InputStream args, Ice.OutputStream reply)
    {
        string id = args.readString();
        int count = args.readInt();
        if (op != "sale" && op != "useItem" && op != "useChestItem") return "no operation " + op;
        if (op == "useChestItem" && id != Chest) return id + " is not a chest";
        string error = Take(role, id, count);
        if (error == null && op == "useChestItem")
        {
            role.items[ChestGift] += 2 * count;
            reply.writeSeq(new[] { new ItemView { id = ChestGift, num = 2 * count } });
        }
        return error;
    }

    static string Take(Role role, string id, int count)
    {
        int have;
        role.items.TryGetValue(id, out have);
        if (count < 1 || count > have) return "not enough " + id + ": have " + have + ", need " + count;
        role.items[id] = have - count;
        return null;
    }
}
