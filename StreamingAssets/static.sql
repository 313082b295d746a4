-- Static game data, built into an SQLite file by PreloadSqlitData.
CREATE TABLE item (id TEXT PRIMARY KEY, name TEXT NOT NULL, type INTEGER NOT NULL, price INTEGER NOT NULL);
INSERT INTO item VALUES ('1001', '进阶石', 1, 50);
INSERT INTO item VALUES ('2001', '铜宝箱', 2, 100);
INSERT INTO item VALUES ('3001', '经验丹', 3, 20);

CREATE TABLE relation (id INTEGER PRIMARY KEY, name TEXT NOT NULL, heroes TEXT NOT NULL);
INSERT INTO relation VALUES (1, '桃园结义', '101,102,103');
INSERT INTO relation VALUES (2, '五虎上将', '103,104,105,106,107');
INSERT INTO relation VALUES (3, '卧龙凤雏', '108,109');

CREATE TABLE fixtime_notify (id INTEGER PRIMARY KEY, title TEXT NOT NULL, content TEXT NOT NULL, hour INTEGER NOT NULL, minute INTEGER NOT NULL);
INSERT INTO fixtime_notify VALUES (1, '午间体力', '午餐时间到，快来领取体力吧！', 12, 0);
INSERT INTO fixtime_notify VALUES (2, '晚间体力', '晚餐时间到，快来领取体力吧！', 18, 0);
INSERT INTO fixtime_notify VALUES (3, '夜宵体力', '夜宵时间到，快来领取体力吧！', 21, 30);
