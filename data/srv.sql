-- Server master data (ORMAccessSrv). One table per ORMAccessSrv.Category, named by
-- CategoryExtension.GetMstName, each row (id, data, version, need_ver) with the fields of data
-- separated by [spl] in the order the parsers in src read them. GetMstSrv returns rows with need_ver <= 78;
-- ReplaceMstSrv / ReplaceVersion use REPLACE, so id is the primary key.
-- The rows add to, or replace by id, what SaveData loads from the bundled master data (data/mst.sql).

CREATE TABLE mst_version (
    id INTEGER PRIMARY KEY,
    version INTEGER
);
-- One version per category (id = ORMAccessSrv.Category value).
INSERT INTO mst_version (id, version) VALUES
    (1, 1), (2, 1), (3, 1), (4, 1), (5, 1), (6, 1), (7, 1), (8, 1), (9, 1), (10, 1);

-- Asset bundle list; nothing in src parses it and there are no bundles, so it starts empty.
CREATE TABLE mst_asset (id INTEGER PRIMARY KEY, data TEXT, version INTEGER, need_ver INTEGER);

-- Localisation (LocalizationSrv): key[spl]Japanese[spl]English[spl]Chinese[spl]Taiwan, the same language
-- order as data/localization.tsv (LocalizationCustom.GetLanguageIndex: 0 Japanese, 1 English, 2 Chinese, 3 Taiwan).
CREATE TABLE mst_localize (id INTEGER PRIMARY KEY, data TEXT, version INTEGER, need_ver INTEGER);
INSERT INTO mst_localize (id, data, version, need_ver) VALUES
    (1, 'building203[spl]ラグ[spl]Rug[spl]Rug[spl]Rug', 1, 1),
    (2, 'item4[spl]いちご[spl]Strawberry[spl]Strawberry[spl]Strawberry', 1, 1),
    (3, 'item24[spl]いちごジャム[spl]Strawberry jam[spl]Strawberry jam[spl]Strawberry jam', 1, 1),
    (4, 'recipe4[spl]いちごジャム[spl]Strawberry jam[spl]Strawberry jam[spl]Strawberry jam', 1, 1),
    (5, 'cat5[spl]ねこ5[spl]Cat 5[spl]Cat 5[spl]Cat 5', 1, 1),
    (6, 'bns3[spl]新着[spl]New arrivals[spl]New arrivals[spl]New arrivals', 1, 1),
    (7, 'building204[spl]ランプ2[spl]Lamp 2[spl]Lamp 2[spl]Lamp 2', 1, 1),
    (8, 'item43[spl]夏のサラダ[spl]Summer salad[spl]Summer salad[spl]Summer salad', 1, 1),
    (9, 'recipe5[spl]夏のサラダ[spl]Summer salad[spl]Summer salad[spl]Summer salad', 1, 1);

-- Buildings (Mst_Building(Mst_Srv)): category[spl]type[spl]color[spl]name[spl]item_id[spl]money[spl]
-- create_item_id[spl]create_num[spl]create_time[spl]cool_time[spl]entry[spl]bottom[spl]reverce[spl]
-- money_type[spl]size1[spl]size2[spl]release_lv[spl]anim_type[spl]new_flag[spl]sound_id[spl]atlas[spl]sound_name
-- (values as in data/mst.sql). Row 204 needs app version 79, so GetMstSrv leaves it out.
CREATE TABLE mst_building (id INTEGER PRIMARY KEY, data TEXT, version INTEGER, need_ver INTEGER);
INSERT INTO mst_building (id, data, version, need_ver) VALUES
    (203, '2[spl]1[spl]3[spl]building203[spl]203[spl]70[spl]0[spl]0[spl]0[spl]0[spl]1[spl]0[spl]1[spl]0[spl]2[spl]1[spl]1[spl]0[spl]3[spl]0[spl]0[spl]', 1, 1),
    (204, '2[spl]1[spl]4[spl]building204[spl]204[spl]90[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]1[spl]0[spl]1[spl]1[spl]2[spl]0[spl]3[spl]0[spl]0[spl]', 1, 79);

-- Items (Mst_Item(Mst_Srv)): category[spl]type[spl]name[spl]item_id[spl]time[spl]sum_time[spl]atlas.
-- 4 grows in the colour-2 planter (mst_building 96), 24 is cooked in the colour-2 kitchen (98).
-- 43 is the limited-time event's dish (EventManager.UseItemId), also cooked in the colour-2 kitchen.
CREATE TABLE mst_item (id INTEGER PRIMARY KEY, data TEXT, version INTEGER, need_ver INTEGER);
INSERT INTO mst_item (id, data, version, need_ver) VALUES
    (4, '1[spl]2[spl]item4[spl]4[spl]150[spl]150[spl]0', 1, 1),
    (24, '2[spl]2[spl]item24[spl]24[spl]240[spl]240[spl]0', 1, 1),
    (43, '2[spl]2[spl]item43[spl]43[spl]300[spl]300[spl]0', 1, 1);

-- Recipes (Mst_Recipe(Mst_Srv)): name[spl]item_id[spl]money[spl]time[spl]need_item_id_1[spl]need_item_num_1[spl]
-- need_item_id_2[spl]need_item_num_2[spl]need_item_id_3[spl]need_item_num_3[spl]need_item_id_4[spl]
-- need_item_num_4[spl]condition_id[spl]condition_num. Id 4 follows the bundled recipes 1-3; 5 is the
-- event dish's, from the two materials its draw gives (plants 3 and 4).
CREATE TABLE mst_recipe (id INTEGER PRIMARY KEY, data TEXT, version INTEGER, need_ver INTEGER);
INSERT INTO mst_recipe (id, data, version, need_ver) VALUES
    (4, 'recipe4[spl]24[spl]40[spl]240[spl]4[spl]2[spl]3[spl]1[spl]0[spl]0[spl]0[spl]0[spl]2[spl]0', 1, 1),
    (5, 'recipe5[spl]43[spl]30[spl]300[spl]3[spl]1[spl]4[spl]1[spl]0[spl]0[spl]0[spl]0[spl]-1[spl]0', 1, 1);

-- Cats (Mst_Cat(Mst_Srv)): name[spl]image_id[spl]need_star[spl]like_recipe_id[spl]eating_exp[spl]purchase[spl]atlas.
CREATE TABLE mst_cat (id INTEGER PRIMARY KEY, data TEXT, version INTEGER, need_ver INTEGER);
INSERT INTO mst_cat (id, data, version, need_ver) VALUES
    (5, 'cat5[spl]5[spl]12[spl]4[spl]20[spl]0[spl]1', 1, 1);

-- Cat effects (Mst_Cat_Effect(Mst_Srv)): atlas.
CREATE TABLE mst_cat_effect (id INTEGER PRIMARY KEY, data TEXT, version INTEGER, need_ver INTEGER);
INSERT INTO mst_cat_effect (id, data, version, need_ver) VALUES
    (1, '0', 1, 1),
    (2, '0', 1, 1),
    (3, '1', 1, 1);

-- Nursery care (BabyroomManager.BabyCare(Mst_Srv)): count[spl]coolTime, i.e. cares needed and minutes
-- between cares. Ids are the baby's number (SaveData babyCount, from 1); they replace the built-in
-- rows with the same ids, with short waits. Read over the built-in table by LoadSrvBabyCare.
CREATE TABLE mst_baby_care (id INTEGER PRIMARY KEY, data TEXT, version INTEGER, need_ver INTEGER);
INSERT INTO mst_baby_care (id, data, version, need_ver) VALUES
    (1, '2[spl]1', 1, 1),
    (2, '3[spl]1', 1, 1),
    (3, '3[spl]2', 1, 1),
    (6, '4[spl]2', 1, 1);

-- Puzzle stages, id = stage number. Fields in StageData.DataOffset order (UserStage reads the
-- same): BlockColorTotal[spl]TouchTotal[spl]ScoreTotal[spl]Star1[spl]Star2[spl]TimeTotal[spl]
-- ClearBlockExistTotal[spl]ClearBlockA[spl]ClearBlockB[spl]ClearBlockC[spl]ReleaseColor1 .. ReleaseColor6[spl]Blocks.
-- Blocks is 11 rows of 9 characters, row-major (cell (i, j) at i * 9 + j); rows 0 and 10 are not
-- read. '0'-'8' are block modes (CreateBlock.ChangeBubbleColor), letters and marks special blocks.
CREATE TABLE mst_puzzle_stage (id INTEGER PRIMARY KEY, data TEXT, version INTEGER, need_ver INTEGER);
INSERT INTO mst_puzzle_stage (id, data, version, need_ver) VALUES
    (1, '4[spl]15[spl]2000[spl]300[spl]1200[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000', 1, 1),
    (2, '4[spl]22[spl]2500[spl]0[spl]1500[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]000000000000000000000000000000000000000000000000000000000000000111111111111111111111111111000000000', 1, 1),
    (3, '4[spl]30[spl]2500[spl]0[spl]1500[spl]60[spl]1[spl]0[spl]0[spl]0[spl]15[spl]15[spl]0[spl]0[spl]0[spl]0[spl]0000000000000a0000000000000000000000003000300000000000000606000000000000000000000000000000000000000', 1, 1),
    (4, '4[spl]19[spl]1900[spl]300[spl]1000[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000', 1, 1),
    (5, '4[spl]20[spl]2000[spl]300[spl]1050[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000', 1, 1),
    (6, '4[spl]21[spl]2100[spl]300[spl]1100[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000', 1, 1),
    (7, '4[spl]22[spl]2200[spl]300[spl]1150[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000', 1, 1),
    (8, '5[spl]23[spl]2300[spl]300[spl]1200[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000', 1, 1),
    (9, '5[spl]24[spl]2400[spl]300[spl]1250[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000', 1, 1),
    (10, '5[spl]25[spl]2500[spl]300[spl]1300[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000', 1, 1),
    (11, '5[spl]26[spl]2600[spl]300[spl]1350[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000', 1, 1),
    (12, '5[spl]27[spl]2700[spl]300[spl]1400[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]0[spl]000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000', 1, 1);

-- Stage rewards (Mst_Stage_Item(Mst_Srv)): stage[spl]recipe[spl]recipe_id.
CREATE TABLE mst_stage_item (id INTEGER PRIMARY KEY, data TEXT, version INTEGER, need_ver INTEGER);
INSERT INTO mst_stage_item (id, data, version, need_ver) VALUES
    (4, '6[spl]1[spl]4', 1, 1);
