-- Bundled master data (ORMAccessMst). Columns follow src/Mst_*.cs; tables and the columns used in
-- WHERE / ORDER BY follow the queries in src/ORMAccessMst.cs.
-- Names and descriptions are localisation keys (see data/localization.tsv); GetName() turns them into text.

-- Cats. stage_no: 0 = owned from the start, >0 = unlocked at that stage, <0 = ORMAccessMst.SpecialStageNo
-- (-2 Purchase, -3 Mix). skill_id / skill_score_id index mst_skill by id - 1.
CREATE TABLE mst_cat (
    id INTEGER PRIMARY KEY,
    name TEXT,
    image_id INTEGER,
    need_star INTEGER,
    like_recipe_id INTEGER,
    eating_exp INTEGER,
    purchase INTEGER,
    atlas INTEGER,
    name_en TEXT,
    pattern_id INTEGER,
    need_stroke INTEGER,
    need_eat INTEGER,
    skill_id INTEGER,
    skill_score_id INTEGER,
    skill_value INTEGER,
    stage_no INTEGER,
    condition_patterns1 INTEGER,
    condition_patterns1_value INTEGER,
    condition_patterns2 INTEGER,
    condition_patterns2_value INTEGER,
    condition_patterns3 INTEGER,
    condition_patterns3_value INTEGER,
    description TEXT
);
INSERT INTO mst_cat (id, name, image_id, need_star, like_recipe_id, eating_exp, purchase, atlas, name_en, pattern_id, need_stroke, need_eat, skill_id, skill_score_id, skill_value, stage_no, condition_patterns1, condition_patterns1_value, condition_patterns2, condition_patterns2_value, condition_patterns3, condition_patterns3_value, description) VALUES
    (1, 'cat1', 1, 0, 1, 10, 0, 0, 'Cat 1', 1, 10, 10, 1, 3, 1, 0, 0, 0, 0, 0, 0, 0, 'catdesc1'),
    (2, 'cat2', 2, 3, 2, 12, 0, 0, 'Cat 2', 2, 15, 15, 2, 3, 2, 3, 1, 3, 0, 0, 0, 0, 'catdesc2'),
    (3, 'cat3', 3, 6, 3, 15, 1, 0, 'Cat 3', 3, 20, 20, 1, 3, 2, -2, 0, 0, 0, 0, 0, 0, 'catdesc3'),
    (4, 'cat4', 4, 10, 1, 20, 0, 0, 'Cat 4', 4, 30, 30, 2, 3, 3, -3, 0, 0, 0, 0, 0, 0, 'catdesc4'),
    (53, 'cat53', 53, 0, 1, 20, 0, 0, 'Cat 53', 1, 30, 30, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 'catdesc53');

-- Star levels: star = stars needed; item_type is ORMAccessMst.ItemType (1 Diamond, 2 Coin).
CREATE TABLE mst_level (
    id INTEGER PRIMARY KEY,
    star INTEGER,
    item_type INTEGER,
    item_num INTEGER
);
INSERT INTO mst_level (id, star, item_type, item_num) VALUES
    (1, 0, 2, 0),
    (2, 3, 2, 100),
    (3, 6, 1, 1),
    (4, 10, 2, 300),
    (5, 15, 1, 3);

-- Puzzle skills: type is ORMAccessMst.SkillType (1 Random, 2 Choose, 3 Score), block is SkillBlock
-- (1 One .. 5 Bomb). The descriptions are shown as they are (Japanese / English), not looked up.
CREATE TABLE mst_skill (
    id INTEGER PRIMARY KEY,
    type INTEGER,
    change INTEGER,
    block INTEGER,
    power INTEGER,
    time INTEGER,
    description TEXT,
    description_en TEXT
);
INSERT INTO mst_skill (id, type, change, block, power, time, description, description_en) VALUES
    (1, 1, 3, 1, 1, 600, 'ランダムに3つのブロックを消す', 'Clears 3 random blocks'),
    (2, 2, 1, 2, 1, 900, '選んだ場所を十字に消す', 'Clears a cross at the chosen block'),
    (3, 3, 0, 0, 10, 0, 'スコアが10%上がる', 'Score +10%');

-- Mixing two cats: probabilityN is the chance (percent) of born_idN (a mst_cat id, 0 = none).
CREATE TABLE mst_mix (
    id INTEGER PRIMARY KEY,
    probability1 INTEGER,
    probability2 INTEGER,
    probability3 INTEGER,
    probability4 INTEGER,
    probability5 INTEGER,
    born_id1 INTEGER,
    born_id2 INTEGER,
    born_id3 INTEGER,
    born_id4 INTEGER,
    born_id5 INTEGER
);
INSERT INTO mst_mix (id, probability1, probability2, probability3, probability4, probability5, born_id1, born_id2, born_id3, born_id4, born_id5) VALUES
    (1, 50, 30, 20, 0, 0, 1, 2, 4, 0, 0),
    (2, 40, 40, 20, 0, 0, 2, 3, 4, 0, 0);

-- Coins for clearing a stage: row class Mst_Stage_Coin (id, stage, coin). Nothing calls
-- GetMstStageCoinAll.
CREATE TABLE mst_stage_coin (
    id INTEGER PRIMARY KEY,
    stage INTEGER,
    coin INTEGER
);
INSERT INTO mst_stage_coin (id, stage, coin) VALUES
    (1, 1, 10),
    (2, 2, 20),
    (3, 3, 30);

-- Stroke (training) levels: exp = total exp for the level, stamina = stroke stamina at that level,
-- item_type / item_num = reward (ItemType 1 Diamond, 2 Coin).
CREATE TABLE mst_training (
    id INTEGER PRIMARY KEY,
    exp INTEGER,
    stamina INTEGER,
    item_type INTEGER,
    item_num INTEGER
);
INSERT INTO mst_training (id, exp, stamina, item_type, item_num) VALUES
    (1, 0, 5, 2, 0),
    (2, 50, 6, 2, 50),
    (3, 120, 7, 1, 1),
    (4, 200, 8, 2, 100),
    (5, 300, 9, 1, 2);

-- Collection book rewards: condition / condition_value = what to collect and how many.
CREATE TABLE mst_collection (
    id INTEGER PRIMARY KEY,
    condition INTEGER,
    condition_value INTEGER,
    description TEXT
);
INSERT INTO mst_collection (id, condition, condition_value, description) VALUES
    (1, 1, 3, 'collection1'),
    (2, 2, 3, 'collection2'),
    (3, 3, 5, 'collection3');

-- Race rivals (legacy race mode). GetRaceMst_RivalList needs at least 3 rows per difficult.
CREATE TABLE mst_race_rival (
    id INTEGER PRIMARY KEY,
    difficult INTEGER,
    cpu_level INTEGER,
    head_item INTEGER,
    clothes_item INTEGER,
    face_item INTEGER,
    speed INTEGER,
    gluttonous INTEGER,
    stamina INTEGER,
    guts INTEGER
);
INSERT INTO mst_race_rival (id, difficult, cpu_level, head_item, clothes_item, face_item, speed, gluttonous, stamina, guts) VALUES
    (1, 1, 1, 1, 1, 1, 10, 10, 10, 10),
    (2, 1, 1, 0, 1, 0, 12, 8, 10, 9),
    (3, 1, 2, 1, 0, 1, 9, 12, 11, 10),
    (4, 2, 3, 1, 1, 1, 20, 18, 20, 19),
    (5, 2, 3, 0, 1, 1, 22, 17, 19, 20),
    (6, 2, 4, 1, 1, 0, 19, 21, 22, 18);

-- Accessory parameters by (type, id, level); type 15 head, 16 body, 17 face, as GetRaceMst_ParamaterAll reads them.
CREATE TABLE mst_accessory (
    type INTEGER,
    id INTEGER,
    level INTEGER,
    speed INTEGER,
    gluttonous INTEGER,
    stamina INTEGER,
    guts INTEGER,
    PRIMARY KEY (type, id, level)
);
INSERT INTO mst_accessory (type, id, level, speed, gluttonous, stamina, guts) VALUES
    (15, 1, 1, 2, 0, 1, 0),
    (15, 1, 2, 3, 0, 2, 0),
    (16, 1, 1, 0, 1, 2, 1),
    (16, 1, 2, 0, 2, 3, 1),
    (17, 1, 1, 1, 1, 0, 1),
    (17, 1, 2, 2, 1, 0, 2);

-- Recipes. Ids run 1..n without gaps (RecipeWindow reads the owned-recipe list at id - 1).
-- item_id = the food (mst_item id) the kitchen makes; need_item_id_N / need_item_num_N = plants used
-- (0 = slot unused); money = cost in coins; time = cooking seconds; condition_id is
-- Mst_Recipe.ConditionType (-1 None, 1 Stage, 2 Shop) with condition_num its value.
CREATE TABLE mst_recipe (
    id INTEGER PRIMARY KEY,
    name TEXT,
    item_id INTEGER,
    money INTEGER,
    time INTEGER,
    need_item_id_1 INTEGER,
    need_item_num_1 INTEGER,
    need_item_id_2 INTEGER,
    need_item_num_2 INTEGER,
    need_item_id_3 INTEGER,
    need_item_num_3 INTEGER,
    need_item_id_4 INTEGER,
    need_item_num_4 INTEGER,
    condition_id INTEGER,
    condition_num INTEGER
);
INSERT INTO mst_recipe (id, name, item_id, money, time, need_item_id_1, need_item_num_1, need_item_id_2, need_item_num_2, need_item_id_3, need_item_num_3, need_item_id_4, need_item_num_4, condition_id, condition_num) VALUES
    (1, 'recipe1', 21, 10, 120, 2, 2, 0, 0, 0, 0, 0, 0, -1, 0),
    (2, 'recipe2', 22, 20, 180, 1, 2, 2, 1, 0, 0, 0, 0, -1, 0),
    (3, 'recipe3', 23, 50, 300, 3, 3, 0, 0, 0, 0, 0, 0, 1, 4);

-- Items unlocked by clearing a stage: recipe = 1 when recipe_id is a recipe, 0 otherwise.
CREATE TABLE mst_stage_item (
    id INTEGER PRIMARY KEY,
    stage INTEGER,
    recipe INTEGER,
    recipe_id INTEGER
);
INSERT INTO mst_stage_item (id, stage, recipe, recipe_id) VALUES
    (1, 2, 1, 2),
    (2, 4, 1, 3),
    (3, 5, 0, 0);

-- Buildings; ids are unique over all categories (sprites are "building_" + id).
-- category (ORMAccessMst.BuildingCategory): 0 building (cat furniture: cats are cared for there and
--   it pays create_num coins, create_item_id 1000 = coins), 1 maker, 2 decoration, 3 interior, 4 goods.
-- type by category: building 1 bed (the tutorial's care building), 2 wheel, 3 food bowl, 4 scratching post,
--   5 cat tower, 6 swing (ids 1, 2, 3 and 6 are also the nursery's default pieces and BabyCare ids);
--   maker 1 kitchen, 2 planter; interior 1 wallpaper, 2 floor, 3 fence, 4 painting; goods 1 cushion,
--   2 tunnel, 3 food tray (bait).
-- color: for makers, the kitchen / planter variety; mst_item.type names the variety that makes it.
-- money_type: 0 coin, 1 diamond. size1 x size2 = tiles. entry 1 = cats may go in; bottom 1 = things
-- can be put on it; reverce 1 = can be flipped. release_lv = user level that unlocks it in the shop.
-- new_flag = shop catalogue page (title key "bns" + new_flag). create_time / cool_time in seconds.
-- Maker 97 is the kitchen the tutorial buys (500 coins; CityTutorial.SkipTutorial grants it).
CREATE TABLE mst_building (
    id INTEGER PRIMARY KEY,
    category INTEGER,
    type INTEGER,
    color INTEGER,
    name TEXT,
    item_id INTEGER,
    money INTEGER,
    create_item_id INTEGER,
    create_num INTEGER,
    create_time INTEGER,
    cool_time INTEGER,
    entry INTEGER,
    bottom INTEGER,
    reverce INTEGER,
    money_type INTEGER,
    size1 INTEGER,
    size2 INTEGER,
    release_lv INTEGER,
    anim_type INTEGER,
    new_flag INTEGER,
    sound_id INTEGER,
    atlas INTEGER,
    sound_name TEXT
);
INSERT INTO mst_building (id, category, type, color, name, item_id, money, create_item_id, create_num, create_time, cool_time, entry, bottom, reverce, money_type, size1, size2, release_lv, anim_type, new_flag, sound_id, atlas, sound_name) VALUES
    (1, 0, 1, 1, 'building1', 1, 100, 1000, 50, 60, 30, 1, 0, 1, 0, 2, 2, 1, 0, 1, 0, 0, ''),
    (2, 0, 2, 1, 'building2', 2, 200, 1000, 80, 120, 60, 1, 0, 1, 0, 2, 2, 2, 0, 1, 0, 0, ''),
    (3, 0, 3, 1, 'building3', 3, 150, 1000, 60, 90, 45, 0, 0, 1, 0, 1, 1, 1, 0, 1, 0, 0, ''),
    (4, 0, 4, 1, 'building4', 4, 300, 1000, 100, 180, 90, 1, 0, 1, 0, 1, 2, 3, 0, 2, 0, 0, ''),
    (5, 0, 5, 1, 'building5', 5, 5, 1000, 150, 240, 120, 1, 1, 1, 1, 2, 2, 5, 0, 2, 0, 0, ''),
    (6, 0, 6, 1, 'building6', 6, 250, 1000, 90, 150, 60, 1, 0, 1, 0, 2, 2, 2, 0, 1, 0, 0, ''),
    (95, 1, 2, 1, 'building95', 95, 300, 0, 1, 0, 0, 0, 0, 1, 0, 2, 2, 1, 0, 1, 0, 0, ''),
    (96, 1, 2, 2, 'building96', 96, 800, 0, 2, 0, 0, 0, 0, 1, 0, 2, 2, 3, 0, 2, 0, 0, ''),
    (97, 1, 1, 1, 'building97', 97, 500, 0, 1, 0, 0, 0, 0, 1, 0, 2, 2, 1, 0, 1, 0, 0, ''),
    (98, 1, 1, 2, 'building98', 98, 10, 0, 1, 0, 0, 0, 0, 1, 1, 2, 2, 4, 0, 2, 0, 0, ''),
    (201, 2, 1, 1, 'building201', 201, 50, 0, 0, 0, 0, 0, 0, 1, 0, 1, 1, 1, 0, 1, 0, 0, ''),
    (202, 2, 1, 2, 'building202', 202, 80, 0, 0, 0, 0, 0, 1, 1, 0, 1, 1, 2, 0, 1, 1, 0, 'Lamp'),
    (211, 3, 1, 1, 'building211', 211, 100, 0, 0, 0, 0, 0, 0, 0, 0, 2, 2, 1, 0, 1, 0, 0, ''),
    (212, 3, 2, 1, 'building212', 212, 100, 0, 0, 0, 0, 0, 0, 0, 0, 2, 2, 1, 0, 1, 0, 0, ''),
    (213, 3, 3, 1, 'building213', 213, 120, 0, 0, 0, 0, 0, 0, 0, 0, 2, 2, 2, 0, 1, 0, 0, ''),
    (214, 3, 4, 1, 'building214', 214, 3, 0, 0, 0, 0, 0, 0, 0, 1, 2, 2, 3, 0, 2, 0, 0, ''),
    (221, 4, 1, 1, 'building221', 221, 60, 0, 0, 0, 0, 1, 0, 1, 0, 1, 1, 1, 0, 1, 0, 0, ''),
    (222, 4, 2, 1, 'building222', 222, 120, 0, 0, 0, 0, 1, 0, 1, 0, 1, 2, 2, 0, 1, 0, 0, ''),
    (223, 4, 3, 1, 'building223', 223, 80, 0, 0, 60, 0, 0, 0, 1, 0, 1, 1, 1, 0, 1, 0, 0, ''),
    -- The first week's login gifts (LoginBonus.BeginnerLoginList).
    (240, 3, 1, 1, 'building240', 240, 150, 0, 0, 0, 0, 0, 0, 1, 0, 1, 1, 1, 0, 1, 0, 0, ''),
    (281, 4, 1, 1, 'building281', 281, 120, 0, 0, 0, 0, 0, 0, 1, 0, 1, 1, 1, 0, 1, 0, 0, ''),
    (289, 4, 2, 1, 'building289', 289, 150, 0, 0, 0, 0, 0, 0, 1, 0, 1, 1, 1, 0, 1, 0, 0, ''),
    (300, 4, 1, 1, 'building300', 300, 60, 0, 0, 0, 0, 0, 0, 1, 0, 1, 1, 1, 0, 1, 0, 0, ''),
    (391, 4, 2, 1, 'building391', 391, 300, 0, 0, 0, 0, 0, 0, 1, 0, 1, 1, 1, 0, 1, 0, 0, ''),
    (405, 4, 1, 1, 'building405', 405, 80, 0, 0, 0, 0, 0, 0, 1, 0, 1, 1, 1, 0, 1, 0, 0, ''),
    (633, 3, 2, 1, 'building633', 633, 150, 0, 0, 0, 0, 0, 0, 1, 0, 1, 1, 1, 0, 1, 0, 0, '');

-- User (room) levels: exp = total exp needed to reach the level; coin = reward; extended_lv rises
-- when the room can be extended. cate_2 / cate_3 / num are text columns nothing in src reads.
CREATE TABLE mst_user_level (
    id INTEGER PRIMARY KEY,
    exp INTEGER,
    cate_2 TEXT,
    cate_3 TEXT,
    num TEXT,
    coin INTEGER,
    extended_lv INTEGER
);
INSERT INTO mst_user_level (id, exp, cate_2, cate_3, num, coin, extended_lv) VALUES
    (1, 0, '', '', '', 0, 0),
    (2, 100, '', '', '', 100, 0),
    (3, 250, '', '', '', 150, 0),
    (4, 450, '', '', '', 200, 0),
    (5, 700, '', '', '', 300, 1),
    (6, 1000, '', '', '', 400, 1),
    (7, 1400, '', '', '', 500, 1),
    (8, 1900, '', '', '', 600, 1),
    (9, 2500, '', '', '', 800, 1),
    (10, 3200, '', '', '', 1000, 2);

-- Items. category is ORMAccessMst.MstItemCategory (1 plant, 2 food). type = the maker colour that
-- makes it (plants: planter colour, food: kitchen colour). item_id equals id (the code counts stored
-- items by id in most places and by item_id in one, so they are kept the same).
-- time = growing / cooking seconds; sum_time = total seconds for a full batch.
-- Plants 1 and 2 and food 21 are the ones the tutorial uses (CityTutorial.SkipTutorial).
CREATE TABLE mst_item (
    id INTEGER PRIMARY KEY,
    category INTEGER,
    type INTEGER,
    name TEXT,
    item_id INTEGER,
    time INTEGER,
    sum_time INTEGER,
    atlas INTEGER
);
INSERT INTO mst_item (id, category, type, name, item_id, time, sum_time, atlas) VALUES
    (1, 1, 1, 'item1', 1, 60, 60, 0),
    (2, 1, 1, 'item2', 2, 120, 120, 0),
    (3, 1, 2, 'item3', 3, 180, 180, 0),
    (21, 2, 1, 'item21', 21, 120, 120, 0),
    (22, 2, 1, 'item22', 22, 180, 180, 0),
    (23, 2, 2, 'item23', 23, 300, 300, 0);

-- Feather toys: love = how much a cat's love (state06) rises when played with.
CREATE TABLE mst_feather_toy (
    id INTEGER PRIMARY KEY,
    name TEXT,
    love INTEGER
);
INSERT INTO mst_feather_toy (id, name, love) VALUES
    (1, 'toy1', 5),
    (2, 'toy2', 10);
