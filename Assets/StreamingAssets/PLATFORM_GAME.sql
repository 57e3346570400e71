-- The game's local database, made into PLATFORM_GAME.db by the build.
CREATE TABLE DB_ITEM_REWARD (
	MissionId INTEGER PRIMARY KEY,
	Step INTEGER NOT NULL,
	LevelType TEXT NOT NULL,
	Count TEXT NOT NULL,
	Power TEXT NOT NULL,
	Star TEXT NOT NULL,
	FirstRandomType TEXT NOT NULL,
	FirstRandomProbability TEXT NOT NULL,
	DropDownType TEXT NOT NULL,
	DropDownTypeProbability TEXT NOT NULL,
	Item TEXT NOT NULL,
	Reward TEXT NOT NULL,
	StarLevel INTEGER NOT NULL DEFAULT 0,
	Score INTEGER NOT NULL DEFAULT 0,
	RandomND TEXT NOT NULL DEFAULT '',
	ElementUp TEXT NOT NULL DEFAULT '',
	BossID INTEGER NOT NULL DEFAULT 0,
	RandomScale TEXT NOT NULL DEFAULT '0'
);
INSERT INTO DB_ITEM_REWARD (MissionId, Step, LevelType, Count, Power, Star, FirstRandomType, FirstRandomProbability, DropDownType, DropDownTypeProbability, Item, Reward, BossID, RandomScale) VALUES
(1, 20, '0|1', '10|10', '1', '500|1000|1500', '0|1|2|3|4', '20|20|20|20|20', '0|1|2|3|4', '20|20|20|20|20', '#', '13|1', 0, '0.1'),
(2, 20, '2|3', '12|12', '1', '600|1200|1800', '0|1|2|3|4', '20|20|20|20|20', '0|1|2|3|4', '20|20|20|20|20', '#', '14|1', 0, '0'),
(3, 22, '0|4', '15|15', '1', '800|1600|2400', '0|1|2|3|4|5', '17|17|17|17|16|16', '0|1|2|3|4|5', '17|17|17|17|16|16', '13|14', '14|1#1|1', 0, '0'),
(4, 22, '1|5', '15|15', '1', '900|1800|2700', '0|1|2|3|4|5', '17|17|17|17|16|16', '0|1|2|3|4|5', '17|17|17|17|16|16', '13|14|16', '16|1#17|1', 0, '0'),
(5, 25, '0', '-1', '4', '1000|2000|3000', '0|1|2|3|4|5', '17|17|17|17|16|16', '0|1|2|3|4|5', '17|17|17|17|16|16', '13|14|16|18', '18|1#19|1', 2, '0'),
(6, 25, '2|3|4', '15|15|15', '1', '1200|2400|3600', '0|1|2|3|4|5', '17|17|17|17|16|16', '0|1|2|3|4|5', '17|17|17|17|16|16', '13|14|16|18|19', '17|1#15|1', 0, '0');
INSERT INTO DB_ITEM_REWARD (MissionId, Step, LevelType, Count, Power, Star, FirstRandomType, FirstRandomProbability, DropDownType, DropDownTypeProbability, Item, Reward, RandomND, ElementUp, BossID, RandomScale) VALUES
(7, 30, '1|2', '12|12', '1', '800|1600|2400', '0|1|2|3|4', '20|20|20|20|20', '0|1|2|3|4', '20|20|20|20|20', '13|14', '13|1', '0|20', '1|10', 0, '0');

CREATE TABLE DB_PLATFORM_ITEMS (
	Id INTEGER PRIMARY KEY,
	Name TEXT NOT NULL,
	Type INTEGER NOT NULL,
	Info TEXT NOT NULL,
	Price INTEGER NOT NULL,
	"Limit" INTEGER NOT NULL
);
INSERT INTO DB_PLATFORM_ITEMS (Id, Name, Type, Info, Price, "Limit") VALUES
(10, '小爱心', 1, '恢复1点体力', 5, 100),
(11, '中爱心', 1, '恢复3点体力', 12, 100),
(12, '大爱心', 1, '恢复5点体力', 18, 100),
(13, '锤子', 2, '敲碎任意一个元素', 10, 100),
(14, '洗牌', 2, '重新排列棋盘上的元素', 10, 100),
(15, '胶囊', 2, '把一个元素变成特殊元素', 15, 100),
(16, '彩虹', 2, '消除棋盘上同一种元素', 20, 100),
(17, '加五步', 2, '步数用完时再加五步', 15, 100),
(18, '炸弹', 2, '消除周围的元素', 15, 100),
(19, '消除一行', 2, '消除一整行元素', 12, 100),
(20, '消除三行', 2, '消除三整行元素', 25, 100);

CREATE TABLE DB_BAGPROP (
	PropId INTEGER PRIMARY KEY,
	Num INTEGER NOT NULL
);

CREATE TABLE DB_PLATFORM_PEA (
	Type INTEGER PRIMARY KEY,
	Quantity INTEGER NOT NULL,
	Money INTEGER NOT NULL
);
INSERT INTO DB_PLATFORM_PEA (Type, Quantity, Money) VALUES (1, 60, 6), (2, 300, 30), (3, 680, 68), (4, 1280, 128);

CREATE TABLE DB_PLATFORM_GOLD (
	Type INTEGER PRIMARY KEY,
	Quantity INTEGER NOT NULL,
	Money INTEGER NOT NULL
);
INSERT INTO DB_PLATFORM_GOLD (Type, Quantity, Money) VALUES (1, 100, 10), (2, 500, 50), (3, 1000, 100);

CREATE TABLE DB_PLAYFORM_PERSONDETAIL (
	Id INTEGER PRIMARY KEY AUTOINCREMENT,
	Power INTEGER NOT NULL DEFAULT 0,
	Pea INTEGER NOT NULL DEFAULT 0,
	Gold INTEGER NOT NULL DEFAULT 0,
	Star INTEGER NOT NULL DEFAULT 0,
	Farm TEXT NOT NULL DEFAULT '0',
	Name TEXT NOT NULL DEFAULT '',
	Icon TEXT NOT NULL DEFAULT ''
);
