-- The player's database (ORMAccess). Columns follow src/Tbl_*.cs and src/Tbl_Event.cs. The game inserts
-- rows by position (INSERT INTO ... VALUES(?, ...)), so the column order here is part of the contract:
--   Tbl_User_Item: category_id, item_id, use_flag, name, state01 .. state10   (ORMAccess.InsertDataItem)
--   Tbl_Stage:     Game_Mode, Stage_Id, Stage_Data                             (ORMAccess.UpdateStage)
--   Tbl_Score:     Score, Name, CountryCode, InsertTime                        (ORMAccess.UpdateDataScore)
--   Tbl_Data_Int / Tbl_Data_Str: Id, Data                                      (InsertDataInt2 / InsertDataStr2)
-- The [PrimaryKey] marks on Tbl_User_Item.category_id and Tbl_Stage.Game_Mode are not keys here: a player owns
-- many items of one category and has many stages of one mode.

-- One row per owned thing. category_id = ORMAccess.CategoryType (1 Cat, 2 Building, 3 Maker, 4 Decoration,
-- 5 Interior, 6 Goods ...); item_id = mst_cat / mst_building id; use_flag = ORMAccess.UseFlagType
-- (0 Cage1 = placed in the room, -1 Get = in the box, -5 Sell ...); state03 = identity number of the copy.
-- Cats: state01 strokes, state02 meals, state04 scale. Furniture: state01/state02 tile x/y, state05 in use,
-- state06/state07 max/rest time, state08 flipped, state10 floor id. Interior: state01 floor id, state02 index.
CREATE TABLE Tbl_User_Item (
    category_id INTEGER,
    item_id INTEGER,
    use_flag INTEGER DEFAULT 0,
    name TEXT DEFAULT '',
    state01 INTEGER DEFAULT 0,
    state02 INTEGER DEFAULT 0,
    state03 INTEGER DEFAULT 0,
    state04 INTEGER DEFAULT 0,
    state05 INTEGER DEFAULT 0,
    state06 INTEGER DEFAULT 0,
    state07 INTEGER DEFAULT 0,
    state08 INTEGER DEFAULT 0,
    state09 INTEGER DEFAULT 0,
    state10 INTEGER DEFAULT 0
);

-- Cleared stages: Stage_Data = stars. Game_Mode 100 holds created stages.
CREATE TABLE Tbl_Stage (
    Game_Mode INTEGER,
    Stage_Id INTEGER,
    Stage_Data INTEGER DEFAULT 0
);

-- Scores, and event progress rows (Tbl_Event: Score = event id, Name = count, CountryCode = rewards taken).
-- InsertEventData(int) writes Score only, so the others default to empty text.
CREATE TABLE Tbl_Score (
    Score INTEGER,
    Name TEXT DEFAULT '',
    CountryCode TEXT DEFAULT '',
    InsertTime TEXT DEFAULT ''
);

CREATE TABLE Tbl_Data_Int (
    Id INTEGER PRIMARY KEY,
    Data INTEGER
);

CREATE TABLE Tbl_Data_Str (
    Id INTEGER PRIMARY KEY,
    Data TEXT
);

-- What a new player starts with: one cat (use_flag -1 Get, as every cat the code adds) and, on floor 0,
-- the bed where the tutorial's first care happens (mst_building 1), the planter it plants in (95), a food
-- bowl (3), wallpaper (211) and floor (212). The kitchen (97) is bought in the tutorial. Identity numbers
-- start at 1 (MainManager.InitHamsterIdentity renumbers 0, and 0 means "no cat" in a building's catIdentityNo).
INSERT INTO Tbl_User_Item (category_id, item_id, use_flag, name, state01, state02, state03, state04, state05, state06, state07, state08, state09, state10) VALUES
    (1, 1, -1, '', 0, 0, 1, 1, 0, 0, 0, 0, 0, 0),
    (2, 1, 0, '', 2, 4, 1, 0, 1, 0, 0, 0, 0, 0),
    (2, 3, 0, '', 6, 2, 1, 0, 1, 0, 0, 0, 0, 0),
    (3, 95, 0, '', -2, 4, 1, 0, 1, 0, 0, 0, 0, 0),
    (5, 211, 0, '', 0, 0, 1, 0, 0, 0, 0, 0, 0, 0),
    (5, 212, 0, '', 1, 0, 1, 0, 0, 0, 0, 0, 0, 0);

-- MainManager.CheckCrash only updates the crash-log login time (its insert branch never runs, since
-- GetDataStr(int) never returns null), so the row is there from the start. Id 1 is
-- Global.DataStrType.CrashLogLoginTime.
INSERT INTO Tbl_Data_Str (Id, Data) VALUES (1, '0');
