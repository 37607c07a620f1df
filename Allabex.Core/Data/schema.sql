-- Allabex: schema and seed data of the application's PostgreSQL database.
-- Loaded into an empty database (UTF8) by start.sh and by the tests.
-- The seed holds NO licence: the licence table stays empty, so RegController.Connect
-- with DatabaseController.CheckLicenseDate refuses every connection until a licence
-- date is written into it.

-- Complexes (modules) of the application; bit = bit number in users.complex_mask.
CREATE TABLE complexes (
    bit integer PRIMARY KEY CHECK (bit BETWEEN 0 AND 30),
    name text NOT NULL UNIQUE,
    client text NOT NULL DEFAULT 'web'          -- client kind: 'web' or 'win'
);

-- Users; passwords are kept as the hex SHA-256 of their UTF-8 text.
CREATE TABLE users (
    login text PRIMARY KEY,
    id serial NOT NULL UNIQUE,                   -- user number in the object settings
    password_hash text NOT NULL,
    user_type integer NOT NULL DEFAULT 0,        -- UserTypes: 0 user, 1 administrator
    complex_mask integer NOT NULL DEFAULT 0,     -- complexes the user may choose
    psw_can_change boolean NOT NULL DEFAULT true,
    psw_need_change boolean NOT NULL DEFAULT false,
    psw_expires date,                            -- NULL: the password does not expire
    org integer,                                 -- the user's organisation (Revizor)
    region integer,                              -- the user's region (Revizor)
    is_financ boolean NOT NULL DEFAULT false     -- the user works with financing (Revizor)
);

-- Registered sessions: a row per user and work place after SetComplex,
-- marked connected by Connect, removed by Disconnect.
CREATE TABLE reg (
    user_name text NOT NULL REFERENCES users(login) ON DELETE CASCADE,
    client_id text NOT NULL DEFAULT '',
    app_name text NOT NULL DEFAULT '',
    complex_mask integer NOT NULL,
    complex_name text NOT NULL,
    client text NOT NULL,
    registered timestamp NOT NULL DEFAULT now(),
    connected timestamp,
    PRIMARY KEY (user_name, client_id, app_name)
);

-- Settings of the database: PSW_MIN_LENGTH, PSW_MAX_AGE (days, 0 = no expiry), DB_VERSION.
CREATE TABLE settings (
    name text PRIMARY KEY,
    value text
);

-- Licence of the database: the last day the complexes may be used.
CREATE TABLE license (
    license_date date NOT NULL
);

-- Project class (initialisation object) of each complex.
CREATE TABLE project_class (
    complex_name text PRIMARY KEY REFERENCES complexes(name),
    name text NOT NULL,
    version text,
    email text,
    main_menu_query text,                        -- code of the main menu root in objects
    object_init_method text,                     -- start-up plug-in of the Windows client
    object_init_method_web text                  -- start-up plug-in of the web client
);

-- Objects tree: navigator (root NAVIGATOR), main menu (root named by
-- project_class.main_menu_query), toolbar buttons and context menu items of the objects.
CREATE TABLE objects (
    link serial PRIMARY KEY,
    parent_link integer REFERENCES objects(link) ON DELETE CASCADE,
    rel_id integer REFERENCES objects(link) ON DELETE SET NULL,   -- the object this one redirects to
    code text NOT NULL,
    name text,
    image text,
    selected_image text,
    plugin_name text,
    plugin_name_web text,
    link_var text,
    hot_key text,
    node_type integer NOT NULL DEFAULT 0,        -- NodeType: 0 folder, 1 object, 2 toolbar button, 3 context menu item
    node_style integer NOT NULL DEFAULT 0,       -- UINodeStyle
    mask integer NOT NULL DEFAULT 0,             -- ViewMask
    access_base integer NOT NULL DEFAULT 31,     -- access when the user has no own row in user_access (31: ObjAccessMask.All)
    ord integer NOT NULL DEFAULT 0
);
CREATE INDEX objects_parent_link ON objects(parent_link);
CREATE INDEX objects_code ON objects(code);

-- Access of a user to an object (0 = no access).
CREATE TABLE user_access (
    login text NOT NULL REFERENCES users(login) ON DELETE CASCADE,
    link integer NOT NULL REFERENCES objects(link) ON DELETE CASCADE,
    access integer NOT NULL,
    PRIMARY KEY (login, link)
);

-- Personal settings of the users (grid and toolbar settings, ...) as XML;
-- a row with NULL data is a profile folder.
CREATE TABLE profile (
    login text NOT NULL,
    key text NOT NULL,
    data text,
    PRIMARY KEY (login, key)
);

-- Properties of the objects (object settings): the definitions ...
CREATE TABLE obj_properties (
    obj_code text NOT NULL,
    code text NOT NULL,
    category text NOT NULL,
    name text NOT NULL,
    data_type text NOT NULL,                     -- STRING, INT, BIT, DATETIME, CASE, COMBO, MCASE, REFER, ...
    type_name text,                              -- type converter of the property editor
    ext_value text,                              -- choices of CASE/COMBO/MCASE: "code=text;code=text"
    default_value text,
    ord integer NOT NULL DEFAULT 0,
    PRIMARY KEY (obj_code, code)
);

-- ... their values: user_id 0 holds the value common to all users.
CREATE TABLE obj_property_values (
    obj_code text NOT NULL,
    prop_code text NOT NULL,
    user_id integer NOT NULL DEFAULT 0,
    value text,
    PRIMARY KEY (obj_code, prop_code, user_id),
    FOREIGN KEY (obj_code, prop_code) REFERENCES obj_properties(obj_code, code) ON DELETE CASCADE
);

-- ... and the dictionary records a REFER property refers to.
CREATE TABLE obj_property_refer (
    obj_code text NOT NULL,
    prop_code text NOT NULL,
    user_id integer NOT NULL DEFAULT 0,
    dict_code text NOT NULL,
    link integer NOT NULL,
    PRIMARY KEY (obj_code, prop_code, user_id, link)
);

-- Working-days calendar: the type of each day of the saved years
-- (Year.DayType: 0 working day, 1 non-working day, 2 holiday).
CREATE TABLE calendar (
    day date PRIMARY KEY,
    day_type integer NOT NULL
);

-- Seed data: one complex, one user (admin / admin), the objects tree. No licence.
INSERT INTO settings (name, value) VALUES
    ('PSW_MIN_LENGTH', '5'),
    ('PSW_MAX_AGE', '0'),
    ('DB_VERSION', '1.0');

INSERT INTO complexes (bit, name, client) VALUES (0, 'Ревизор', 'web');

INSERT INTO users (login, password_hash, user_type, complex_mask)
VALUES ('admin', encode(sha256(convert_to('admin', 'UTF8')), 'hex'), 1, 1);

INSERT INTO project_class (complex_name, name, version, email, main_menu_query, object_init_method, object_init_method_web)
VALUES ('Ревизор', 'Ревизор', '1.0', 'support@allabex.ru', 'MAINMENU',
        'Allabex.Revizor.WebPlugins.RKSStartUpPlugin', 'Allabex.Revizor.WebPlugins.RKSStartUpPlugin');

INSERT INTO objects (link, parent_link, code, name, image, plugin_name, plugin_name_web, node_type, node_style, ord) VALUES
    (1, NULL, 'NAVIGATOR', 'Навигатор', NULL, NULL, NULL, 0, 0, 0),
    (2, 1, 'REVIZ', 'Ревизии', 'folder', NULL, NULL, 0, 0, 1),
    (3, 2, 'REVIZ_LIST', 'Список ревизий', 'reviz', 'RevizList', 'RevizList.aspx?PageID=REVIZ_LIST&CODE=REVIZ_LIST&TITLE=Список ревизий&', 1, 0, 1),
    (4, 1, 'DICTIONARY', 'Справочники', 'folder', NULL, NULL, 0, 0, 2),
    (5, 4, 'DICTIONARY_SORG', 'Организации', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 1),
    (6, 4, 'DICTIONARY_SPERSON', 'Сотрудники', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 2),
    (7, 5, 'SETTINGS_SORG', 'Свойства', 'settings', 'Settings', 'SettingsEdit.aspx@CODE', 3, 0, 1),
    (10, NULL, 'MAINMENU', 'Главное меню', NULL, NULL, NULL, 0, 0, 0),
    (11, 10, 'MENU_SERVICE', 'Сервис', 'service', NULL, NULL, 0, 1, 1),
    (12, 11, 'MENU_SETTINGS', 'Свойства объектов', 'settings', 'Settings', 'Settings.aspx', 2, 1, 1),
    (13, 11, 'MENU_TOOLBAR', 'Настройка панели инструментов', 'toolbar', 'ToolbarSettings', 'ToolbarSettings.aspx', 2, 1, 2),
    (14, 11, 'MENU_PASSWORD', 'Сменить пароль', 'password', 'ChangePassword', 'ChangePassword.aspx', 2, 1, 3),
    (15, 10, 'MENU_HELP', 'Справка', 'help', NULL, NULL, 0, 1, 2),
    (16, 15, 'MENU_ABOUT', 'О программе', 'about', 'About', 'About.aspx', 2, 1, 1);

-- The navigator's lists and dictionaries. The pages take their PageID (the key of their cached
-- controller) from the address, which the tree and the toolbar pass on as written after the page.
INSERT INTO objects (link, parent_link, code, name, image, plugin_name, plugin_name_web, node_type, node_style, ord) VALUES
    (200, 2, 'REVIZ_PLANS', 'Планы ревизий', 'reviz', NULL, 'PlanList.aspx?PageID=REVIZ_PLANS&CODE=REVIZ_PLANS&TITLE=Планы ревизий&', 1, 0, 2),
    (201, 2, 'REVIZ_TASKS', 'Задачи', 'reviz', NULL, 'Module_Task.aspx?PageID=REVIZ_TASKS&CODE=REVIZ_TASKS&TITLE=Задачи&', 1, 0, 3),
    (202, 2, 'REVIZ_FACTNAR', 'Нарушения', 'reviz', NULL, 'FactNarList.aspx?PageID=REVIZ_FACTNAR&CODE=REVIZ_FACTNAR&TITLE=Нарушения&', 1, 0, 4),
    (203, 2, 'REVIZ_FINANC', 'Финансирование', 'reviz', NULL, 'DamagesFinancingList.aspx?PageID=REVIZ_FINANC&CODE=REVIZ_FINANC&TITLE=Финансирование&', 1, 0, 5),
    (204, 2, 'REVIZ_DOCUMENTS', 'Документы', 'reviz', NULL, 'DocumentsList.aspx?PageID=REVIZ_DOCUMENTS&CODE=REVIZ_DOCUMENTS&TITLE=Документы&', 1, 0, 6),
    (205, 2, 'REVIZ_MAPS', 'Карты', 'reviz', NULL, 'Module_Maps.aspx?PageID=REVIZ_MAPS&CODE=REVIZ_MAPS&TITLE=Карты&', 1, 0, 7),
    (206, 2, 'REVIZ_REPORT', 'Справка о ревизии', 'reviz', NULL, 'Plugins/Reports/FormReport.aspx?PageID=REVIZ_REPORT&LINK=1&CODE=REVIZ_REPORT&TITLE=Справка о ревизии&', 1, 0, 8),
    (207, 4, 'DICTIONARY_SKURS', 'Курсы валют', 'dictionary', NULL, 'KursList.aspx?PageID=DICTIONARY_SKURS&CODE=DICTIONARY_SKURS&TITLE=Курсы валют&', 1, 0, 3),
    (208, 4, 'DICTIONARY_REPLACE', 'Замена записей', 'dictionary', NULL, 'FormReplace.aspx?PageID=DICTIONARY_REPLACE&CODE=DICTIONARY_REPLACE&TITLE=Замена записей&', 1, 0, 4),
    (209, 4, 'DICTIONARY_SREGION', 'Регионы', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 5),
    (210, 4, 'DICTIONARY_STYPEORG', 'Типы организаций', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 6),
    (211, 4, 'DICTIONARY_SWORK', 'Виды работ', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 7),
    (212, 4, 'DICTIONARY_SVBUDJ', 'Виды бюджета', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 8),
    (213, 4, 'DICTIONARY_SRNORM', 'Нормативы', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 9),
    (214, 4, 'DICTIONARY_SRPROG', 'Программы ревизий', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 10),
    (215, 4, 'DICTIONARY_SRTEMA', 'Темы ревизий', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 11),
    (216, 4, 'DICTIONARY_SROSNOV', 'Основания ревизий', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 12),
    (217, 4, 'DICTIONARY_SPLAN', 'Планы', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 13),
    (218, 4, 'DICTIONARY_SST', 'Статьи', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 14),
    (219, 4, 'DICTIONARY_SRASH', 'Виды расходов', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 15),
    (220, 4, 'DICTIONARY_SPODRAZDEL', 'Подразделы', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 16),
    (221, 4, 'DICTIONARY_SNACPROJ', 'Национальные проекты', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 17),
    (222, 4, 'DICTIONARY_SMINVO', 'Виды ведомств', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 18),
    (223, 4, 'DICTIONARY_SCST', 'Целевые статьи', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 19),
    (224, 4, 'DICTIONARY_SADDBK', 'Дополнительные коды БК', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 20),
    (225, 4, 'DICTIONARY_SRDOC', 'Виды документов ревизии', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 21),
    (226, 4, 'DICTIONARY_SRANG', 'Классные чины', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 22),
    (227, 4, 'DICTIONARY_SCITY', 'Города', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 23),
    (228, 4, 'DICTIONARY_SDOLG', 'Должности', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 24),
    (229, 4, 'DICTIONARY_SOKSM', 'Страны', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 25),
    (230, 4, 'DICTIONARY_SVAL', 'Валюты', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 26),
    (231, 4, 'DICTIONARY_SDICT', 'Перечень справочников', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 27),
    (232, 4, 'DICTIONARY_SOTDEL', 'Отделы', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 28),
    (233, 4, 'DICTIONARY_SKLADR', 'Классификатор адресов (КЛАДР)', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 29),
    (234, 4, 'DICTIONARY_SRESPONS', 'Меры ответственности', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 30),
    (235, 4, 'DICTIONARY_SNPA', 'Нормативные акты', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 31),
    (236, 4, 'DICTIONARY_SADR', 'Адреса', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 32),
    (237, 4, 'DICTIONARY_SPROP', 'Свойства документов', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 33),
    (238, 4, 'DICTIONARY_SDOCVID', 'Виды документов', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 34),
    (239, 4, 'DICTIONARY_SINFO', 'Виды информации', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 35),
    (240, 4, 'DICTIONARY_SNAR', 'Виды нарушений', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 36),
    (241, 4, 'DICTIONARY_SCALC', 'Расчетные показатели', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 37),
    (242, 4, 'DICTIONARY_SVARPARAM', 'Варианты параметров', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 38),
    (243, 4, 'DICTIONARY_STASK', 'Шаблоны задач', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 39),
    (244, 4, 'DICTIONARY_SDELO', 'Дела', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 40),
    (245, 4, 'DICTIONARY_SOKFS', 'ОКФС', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 41),
    (246, 4, 'DICTIONARY_SOKVED', 'ОКВЭД', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 42),
    (247, 4, 'DICTIONARY_SOKOPF', 'ОКОПФ', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 43),
    (248, 4, 'DICTIONARY_SKBK', 'КБК', 'dictionary', 'Dictionary', 'Dictionary_Data.aspx@LINK@CODE@TITLE', 1, 0, 44);
SELECT setval('objects_link_seq', (SELECT max(link) FROM objects));

INSERT INTO obj_properties (obj_code, code, category, name, data_type, ext_value, default_value, ord) VALUES
    ('DICTIONARY_SORG', 'PAGE_SIZE', 'Вид', 'Строк на странице', 'INT', NULL, '50', 1),
    ('DICTIONARY_SORG', 'SHOW_DELETED', 'Вид', 'Показывать удаленные', 'BIT', NULL, '0', 2),
    ('DICTIONARY_SORG', 'SORT', 'Вид', 'Сортировка', 'CASE', 'CODE=По коду;NAME=По наименованию', 'NAME', 3);

-- ===== Dictionaries and generic lists (Allabex.Revizor.DomainControllers: ListController, UpdController, S*List/UpdController) =====
-- One table per DICTIONARY_S* schema (007_AllabexRevizorSchems/Schems/*.xml): the DataSet table S_X is the table s_x here,
-- its columns the same names in lower case; LINK is the key, S_* columns refer to other dictionaries. Sub-tables (history,
-- links to other dictionaries) refer to their owner and go with it. A little seed data follows each table.

-- DICTIONARY_SREGION: Регионы
CREATE TABLE s_region (
    link serial PRIMARY KEY,
    code text,
    name text,
    okato text,
    link_self integer REFERENCES s_region(link)
);
INSERT INTO s_region (code, name, okato, link_self) VALUES
    ('01', 'Центральный регион', '45000000000', NULL),
    ('02', 'Северный регион', '11000000000', NULL),
    ('0101', 'Центральный район', '45286000000', 1);

-- DICTIONARY_STYPEORG: Типы организаций
CREATE TABLE s_typeorg (
    link serial PRIMARY KEY,
    code text,
    name text
);
INSERT INTO s_typeorg (code, name) VALUES
    ('1', 'Ревизующая организация'),
    ('2', 'Министерство финансов'),
    ('3', 'Финансовый орган'),
    ('4', 'Контролируемая организация');

-- DICTIONARY_SWORK: Виды работ
CREATE TABLE s_work (
    link serial PRIMARY KEY,
    code text,
    name text
);
INSERT INTO s_work (code, name) VALUES
    ('01', 'Ревизия'),
    ('02', 'Проверка');

-- DICTIONARY_SVBUDJ: Виды бюджета
CREATE TABLE s_vbudj (
    link serial PRIMARY KEY,
    code text,
    name text
);
INSERT INTO s_vbudj (code, name) VALUES
    ('1', 'Федеральный бюджет'),
    ('2', 'Бюджет субъекта');

-- DICTIONARY_SRNORM: Нормативы
CREATE TABLE s_rnorm (
    link serial PRIMARY KEY,
    code text,
    name text
);
INSERT INTO s_rnorm (code, name) VALUES
    ('1', 'Норматив времени на ревизию');

-- DICTIONARY_SRPROG: Программы ревизий
CREATE TABLE s_rprog (
    link serial PRIMARY KEY,
    code text,
    name text,
    content text
);
INSERT INTO s_rprog (code, name, content) VALUES
    ('1', 'Программа комплексной ревизии', 'Проверка финансово-хозяйственной деятельности');

-- DICTIONARY_SRTEMA: Темы ревизий
CREATE TABLE s_rtema (
    link serial PRIMARY KEY,
    code text,
    name text
);
INSERT INTO s_rtema (code, name) VALUES
    ('1', 'Использование бюджетных средств');

-- DICTIONARY_SROSNOV: Основания ревизий
CREATE TABLE s_rosnov (
    link serial PRIMARY KEY,
    code text,
    name text,
    plan boolean
);
INSERT INTO s_rosnov (code, name, plan) VALUES
    ('1', 'План ревизий', true),
    ('2', 'Поручение', false);

-- DICTIONARY_SPLAN: Планы
CREATE TABLE s_plan (
    link serial PRIMARY KEY,
    code text,
    name text
);
INSERT INTO s_plan (code, name) VALUES
    ('2026', 'План на 2026 год');

-- DICTIONARY_SST: Статьи
CREATE TABLE s_st (
    link serial PRIMARY KEY,
    code text,
    name text
);
INSERT INTO s_st (code, name) VALUES
    ('1', 'Статьи 1');

-- DICTIONARY_SRASH: Виды расходов
CREATE TABLE s_rash (
    link serial PRIMARY KEY,
    code text,
    name text
);
INSERT INTO s_rash (code, name) VALUES
    ('1', 'Виды 1');

-- DICTIONARY_SPODRAZDEL: Подразделы
CREATE TABLE s_podrazdel (
    link serial PRIMARY KEY,
    code text,
    name text
);
INSERT INTO s_podrazdel (code, name) VALUES
    ('1', 'Подразделы 1');

-- DICTIONARY_SNACPROJ: Национальные проекты
CREATE TABLE s_nacproj (
    link serial PRIMARY KEY,
    code text,
    name text
);
INSERT INTO s_nacproj (code, name) VALUES
    ('1', 'Национальные 1');

-- DICTIONARY_SMINVO: Виды ведомств
CREATE TABLE s_minvo (
    link serial PRIMARY KEY,
    code text,
    name text
);
INSERT INTO s_minvo (code, name) VALUES
    ('1', 'Виды 1');

-- DICTIONARY_SCST: Целевые статьи
CREATE TABLE s_cst (
    link serial PRIMARY KEY,
    code text,
    name text
);
INSERT INTO s_cst (code, name) VALUES
    ('1', 'Целевые 1');

-- DICTIONARY_SADDBK: Дополнительные коды БК
CREATE TABLE s_addbk (
    link serial PRIMARY KEY,
    code text,
    name text
);
INSERT INTO s_addbk (code, name) VALUES
    ('1', 'Дополнительные 1');

-- DICTIONARY_SRDOC: Виды документов ревизии
CREATE TABLE s_rdoc (
    link serial PRIMARY KEY,
    code text,
    name text
);
INSERT INTO s_rdoc (code, name) VALUES
    ('1', 'Виды 1');

-- DICTIONARY_SRANG: Классные чины
CREATE TABLE s_rang (
    link serial PRIMARY KEY,
    code text,
    name text
);
INSERT INTO s_rang (code, name) VALUES
    ('1', 'Советник 1 класса');

-- DICTIONARY_SCITY: Города
CREATE TABLE s_city (
    link serial PRIMARY KEY,
    code text,
    name text
);
INSERT INTO s_city (code, name) VALUES
    ('1', 'Города 1');

-- DICTIONARY_SDOLG: Должности
CREATE TABLE s_dolg (
    link serial PRIMARY KEY,
    code text,
    name text
);
INSERT INTO s_dolg (code, name) VALUES
    ('1', 'Руководитель'),
    ('2', 'Главный бухгалтер'),
    ('3', 'Ревизор');

-- DICTIONARY_SOKSM: Страны
CREATE TABLE s_oksm (
    link serial PRIMARY KEY,
    code text,
    name text
);
INSERT INTO s_oksm (code, name) VALUES
    ('643', 'Россия');

-- DICTIONARY_SVAL: Валюты
CREATE TABLE s_val (
    link serial PRIMARY KEY,
    code text,
    name text
);
INSERT INTO s_val (code, name) VALUES
    ('643', 'Российский рубль'),
    ('840', 'Доллар США');

-- DICTIONARY_SDICT: Справочники
CREATE TABLE s_dict (
    link serial PRIMARY KEY,
    code text,
    name text,
    dictcode text
);
INSERT INTO s_dict (code, name, dictcode) VALUES
    ('1', 'Организации', 'DICTIONARY_SORG'),
    ('2', 'Сотрудники', 'DICTIONARY_SPERSON'),
    ('3', 'Должности', 'DICTIONARY_SDOLG'),
    ('4', 'Виды работ', 'DICTIONARY_SWORK');

-- DICTIONARY_SOTDEL: Отделы
CREATE TABLE s_otdel (
    link serial PRIMARY KEY,
    code text,
    name text
);
INSERT INTO s_otdel (code, name) VALUES
    ('1', 'Отдел контроля'),
    ('2', 'Бухгалтерия');

-- DICTIONARY_SKLADR: Классификатор адресов (КЛАДР)
CREATE TABLE s_kladr (
    link serial PRIMARY KEY,
    code text,
    name text,
    socr text,
    level smallint,
    link_self integer REFERENCES s_kladr(link),
    p_index text,
    link_oksm integer REFERENCES s_oksm(link),
    gninmb text,
    uno text,
    okato text,
    user_added boolean DEFAULT true
);
INSERT INTO s_kladr (code, name, socr, level, link_self, p_index, link_oksm, gninmb, uno, okato, user_added) VALUES
    ('7700000000000', 'Москва', 'г', 1, NULL, '101000', 1, '7700', NULL, '45000000000', false),
    ('7700000000000 0001', 'Тверская', 'ул', 5, 1, '125009', 1, '7710', NULL, '45286585000', false);

-- DICTIONARY_SRESPONS: Меры ответственности
CREATE TABLE s_respons (
    link serial PRIMARY KEY,
    code text,
    name text
);
INSERT INTO s_respons (code, name) VALUES
    ('1', 'Штраф');

-- DICTIONARY_SNPA: Нормативные акты
CREATE TABLE s_npa (
    link serial PRIMARY KEY,
    code text,
    name text
);
INSERT INTO s_npa (code, name) VALUES
    ('1', 'Бюджетный кодекс');

-- DICTIONARY_SADR: Адреса
CREATE TABLE s_adr (
    link serial PRIMARY KEY,
    code text,
    name text,
    link_oksm integer REFERENCES s_oksm(link),
    s_region integer REFERENCES s_kladr(link),
    s_rayon integer REFERENCES s_kladr(link),
    s_city integer REFERENCES s_kladr(link),
    s_npunkt integer REFERENCES s_kladr(link),
    s_street integer REFERENCES s_kladr(link),
    house text,
    corp text,
    flat text,
    addtext text
);
INSERT INTO s_adr (code, name, link_oksm, s_region, s_rayon, s_city, s_npunkt, s_street, house, corp, flat) VALUES
    ('125009', 'Москва, ул. Тверская, д. 1', 1, 1, NULL, NULL, NULL, 2, '1', NULL, NULL);

-- DICTIONARY_SORG: Организации
CREATE TABLE s_org (
    link serial PRIMARY KEY,
    code text,
    name text,
    sname text,
    abbr text,
    inn text,
    kpp text,
    okpo text,
    ogrn text,
    phone text,
    fax text,
    email text,
    cntperson text,
    s_adru integer REFERENCES s_adr(link),
    s_adrf integer REFERENCES s_adr(link),
    s_region integer REFERENCES s_region(link),
    s_finorg integer REFERENCES s_org(link),
    s_orgpred integer REFERENCES s_org(link),
    periodicity integer,
    last_reviz date
);
CREATE TABLE org_hist (
    link serial PRIMARY KEY,
    s_org integer NOT NULL REFERENCES s_org(link) ON DELETE CASCADE,
    dh1 date NOT NULL,
    dh2 date,
    name text,
    sname text,
    s_region integer REFERENCES s_region(link)
);
CREATE TABLE t_sotdel_sorg (
    link serial PRIMARY KEY,
    s_org integer NOT NULL REFERENCES s_org(link) ON DELETE CASCADE,
    s_otdel integer REFERENCES s_otdel(link) NOT NULL
);
CREATE TABLE t_sotdel_sregion (
    link serial PRIMARY KEY,
    s_otdelorg integer NOT NULL REFERENCES t_sotdel_sorg(link) ON DELETE CASCADE,
    s_region integer REFERENCES s_region(link) NOT NULL,
    s_rnorm integer REFERENCES s_rnorm(link)
);
CREATE TABLE t_stypeorg_sorg (
    link serial PRIMARY KEY,
    s_org integer NOT NULL REFERENCES s_org(link) ON DELETE CASCADE,
    s_typeorg integer REFERENCES s_typeorg(link) NOT NULL
);
CREATE TABLE t_sorg_sorgpred (
    link serial PRIMARY KEY,
    s_org integer NOT NULL REFERENCES s_org(link) ON DELETE CASCADE,
    s_orgpred integer REFERENCES s_org(link) NOT NULL
);
CREATE TABLE t_sorg_sdolg (
    link serial PRIMARY KEY,
    s_org integer NOT NULL REFERENCES s_org(link) ON DELETE CASCADE,
    s_dolg integer REFERENCES s_dolg(link) NOT NULL
);
INSERT INTO s_org (code, name, sname, abbr, inn, kpp, okpo, ogrn, phone, fax, email, cntperson, s_adru, s_adrf, s_region, s_finorg, s_orgpred, periodicity, last_reviz) VALUES
    ('001', 'Контрольно-ревизионное управление', 'КРУ', NULL, '7701000001', NULL, NULL, NULL, NULL, NULL, NULL, NULL, 1, NULL, 1, NULL, NULL, 1, NULL),
    ('002', 'Министерство финансов', 'Минфин', NULL, '7701000002', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 1, NULL, NULL, 1, NULL),
    ('003', 'Школа N 1', 'Школа 1', NULL, '7701000003', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 3, 2, NULL, 2, '2024-03-01'),
    ('004', 'Больница N 2', 'Больница 2', NULL, '7701000004', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 1, 2, NULL, 3, NULL);
INSERT INTO t_stypeorg_sorg (s_org, s_typeorg) VALUES (1, 1), (2, 2), (3, 4), (4, 4);
INSERT INTO t_sotdel_sorg (s_org, s_otdel) VALUES (1, 1), (1, 2);
INSERT INTO org_hist (s_org, dh1, dh2, name, sname, s_region) VALUES (3, '2010-01-01', '2019-12-31', 'Средняя школа N 1', 'СШ 1', 3);

-- DICTIONARY_SPERSON: Сотрудники
CREATE TABLE s_person (
    link serial PRIMARY KEY,
    code text,
    name text,
    lastname text,
    firstname text,
    patronymic text,
    sex smallint,
    birthday date,
    inn text,
    insurnumber text,
    passport text,
    phone text,
    s_adr integer REFERENCES s_adr(link),
    userid text,
    s_org integer REFERENCES s_org(link),
    s_otdel integer REFERENCES s_otdel(link),
    s_dolg integer REFERENCES s_dolg(link),
    s_rang integer REFERENCES s_rang(link)
);
CREATE TABLE person_hist (
    link serial PRIMARY KEY,
    s_person integer NOT NULL REFERENCES s_person(link) ON DELETE CASCADE,
    dh1 date NOT NULL,
    dh2 date,
    s_org integer REFERENCES s_org(link) NOT NULL,
    s_otdel integer REFERENCES s_otdel(link),
    s_dolg integer REFERENCES s_dolg(link),
    s_rang integer REFERENCES s_rang(link),
    s_adr integer REFERENCES s_adr(link),
    phone text
);
CREATE TABLE t_personhist_swork (
    link serial PRIMARY KEY,
    s_personhist integer NOT NULL REFERENCES person_hist(link) ON DELETE CASCADE,
    s_work integer REFERENCES s_work(link) NOT NULL
);
CREATE TABLE person_out (
    link serial PRIMARY KEY,
    s_person integer NOT NULL REFERENCES s_person(link) ON DELETE CASCADE,
    dt1 date NOT NULL,
    dt2 date,
    reason text
);
INSERT INTO s_person (code, name, lastname, firstname, patronymic, sex, birthday, inn, insurnumber, passport, phone, s_adr, userid, s_org, s_otdel, s_dolg, s_rang) VALUES
    ('1', 'Иванов Иван Иванович', 'Иванов', 'Иван', 'Иванович', 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 1, 1, 1, NULL),
    ('2', 'Петрова Анна Сергеевна', 'Петрова', 'Анна', 'Сергеевна', 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 1, 1, 3, 1),
    ('3', 'Сидоров Петр Петрович', 'Сидоров', 'Петр', 'Петрович', 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 3, NULL, 1, NULL);
INSERT INTO person_hist (s_person, dh1, dh2, s_org, s_otdel, s_dolg) VALUES (1, '2015-01-01', NULL, 1, 1, 1), (2, '2018-05-01', NULL, 1, 1, 3), (3, '2012-09-01', NULL, 3, NULL, 1);

-- DICTIONARY_SPROP: Свойства документов
CREATE TABLE s_prop (
    link serial PRIMARY KEY,
    code text,
    name text,
    type smallint NOT NULL,
    dict_code text,
    list text
);
INSERT INTO s_prop (code, name, type, dict_code, list) VALUES
    ('1', 'Номер', 4, NULL, NULL),
    ('2', 'Дата', 5, NULL, NULL),
    ('3', 'Сумма', 2, NULL, NULL),
    ('4', 'Организация', 7, 'DICTIONARY_SORG', NULL);

-- DICTIONARY_SDOCVID: Виды документов
CREATE TABLE s_docvid (
    link serial PRIMARY KEY,
    code text,
    name text,
    type smallint,
    okud text,
    nummask text,
    numdocvid integer,
    files boolean,
    autosign boolean,
    autosignformula text,
    autocorr boolean,
    directorc boolean,
    s_orgc integer REFERENCES s_org(link),
    s_otdelc integer REFERENCES s_otdel(link),
    s_personc integer REFERENCES s_person(link)
);
CREATE TABLE t_sdocvid_sprop (
    link serial PRIMARY KEY,
    s_docvid integer NOT NULL REFERENCES s_docvid(link) ON DELETE CASCADE,
    s_prop integer REFERENCES s_prop(link) NOT NULL,
    ord integer,
    val text
);
INSERT INTO s_docvid (code, name, type, okud, nummask, numdocvid, files, autosign, autosignformula, autocorr, directorc, s_orgc, s_otdelc, s_personc) VALUES
    ('1', 'Акт ревизии', 2, NULL, 'А-{N}', 0, true, false, NULL, false, false, NULL, NULL, NULL),
    ('2', 'Справка', 2, NULL, NULL, 0, false, false, NULL, true, true, 2, NULL, NULL);
INSERT INTO t_sdocvid_sprop (s_docvid, s_prop, ord) VALUES (1, 1, 1), (1, 2, 2);

-- DICTIONARY_SINFO: Виды информации
CREATE TABLE s_info (
    link serial PRIMARY KEY,
    code text,
    name text
);
CREATE TABLE t_sinfo_sprop (
    link serial PRIMARY KEY,
    s_info integer NOT NULL REFERENCES s_info(link) ON DELETE CASCADE,
    s_prop integer REFERENCES s_prop(link) NOT NULL,
    ord integer,
    val text
);
INSERT INTO s_info (code, name) VALUES
    ('1', 'Сведения о финансировании');
INSERT INTO t_sinfo_sprop (s_info, s_prop, ord) VALUES (1, 3, 1);

-- DICTIONARY_SNAR: Виды нарушений
CREATE TABLE s_nar (
    link serial PRIMARY KEY,
    code text,
    name text,
    link_self integer REFERENCES s_nar(link),
    ord integer
);
CREATE TABLE t_snar_srespons (
    link serial PRIMARY KEY,
    s_nar integer NOT NULL REFERENCES s_nar(link) ON DELETE CASCADE,
    s_respons integer REFERENCES s_respons(link) NOT NULL
);
CREATE TABLE t_snar_snpa_nar (
    link serial PRIMARY KEY,
    s_nar integer NOT NULL REFERENCES s_nar(link) ON DELETE CASCADE,
    s_npa integer REFERENCES s_npa(link) NOT NULL
);
CREATE TABLE t_snar_snpa_otv (
    link serial PRIMARY KEY,
    s_nar integer NOT NULL REFERENCES s_nar(link) ON DELETE CASCADE,
    s_npa integer REFERENCES s_npa(link) NOT NULL
);
-- kinds of work of a violation kind (EditSNar's «Виды работ»)
CREATE TABLE temp_t_swork_snar (
    link serial PRIMARY KEY,
    s_nar integer NOT NULL REFERENCES s_nar(link) ON DELETE CASCADE,
    s_work integer REFERENCES s_work(link) NOT NULL
);
INSERT INTO s_nar (code, name, link_self, ord) VALUES
    ('1', 'Нецелевое использование средств', NULL, 1),
    ('1.1', 'Оплата работ, не предусмотренных сметой', 1, 1),
    ('2', 'Нарушения учета', NULL, 2);

-- DICTIONARY_SCALC: Расчетные показатели
CREATE TABLE s_calc (
    link serial PRIMARY KEY,
    code text,
    name text,
    type smallint NOT NULL,
    formula text,
    recalc boolean,
    later boolean,
    autoperson boolean,
    dh1 date,
    dh2 date,
    s_work integer REFERENCES s_work(link),
    link_self integer REFERENCES s_calc(link)
);
INSERT INTO s_calc (code, name, type, formula, recalc, later, autoperson, dh1, dh2, s_work, link_self) VALUES
    ('SUMMA', 'Сумма нарушений', 2, '[SUMMA]', true, false, false, NULL, NULL, 1, NULL),
    ('SUMMA1', 'Сумма нецелевого использования', 2, '[SUMMA1]', true, false, false, NULL, NULL, 1, 1);

-- DICTIONARY_SVARPARAM: Варианты параметров
CREATE TABLE s_varparam (
    link serial PRIMARY KEY,
    code text,
    name text,
    formname text,
    params text
);

-- DICTIONARY_STASK: Шаблоны задач
CREATE TABLE s_task (
    link serial PRIMARY KEY,
    code text,
    name text,
    s_work integer REFERENCES s_work(link),
    dh1 date,
    dh2 date,
    duration integer,
    ndays integer,
    s_person integer REFERENCES s_person(link),
    personformula text,
    beginformula text,
    beginwarn integer,
    endformula text,
    endwarn integer
);
CREATE TABLE t_stask_swork (
    link serial PRIMARY KEY,
    s_task integer NOT NULL REFERENCES s_task(link) ON DELETE CASCADE,
    s_work integer REFERENCES s_work(link) NOT NULL
);
CREATE TABLE tasksequence (
    link serial PRIMARY KEY,
    s_task integer NOT NULL REFERENCES s_task(link) ON DELETE CASCADE,
    s_taskc integer REFERENCES s_task(link) NOT NULL
);
CREATE TABLE taskdoc (
    link serial PRIMARY KEY,
    s_task integer NOT NULL REFERENCES s_task(link) ON DELETE CASCADE,
    s_docvid integer REFERENCES s_docvid(link) NOT NULL,
    type smallint,
    duration integer,
    ndays integer,
    optional boolean,
    initial boolean,
    dvlc boolean,
    dtmodel smallint,
    beginformula text,
    endformula text,
    beginwarn integer,
    endwarn integer,
    personformula text,
    autosign boolean,
    autonar boolean,
    autodo boolean,
    autocorr boolean,
    s_orgc integer REFERENCES s_org(link),
    s_otdelc integer REFERENCES s_otdel(link),
    s_personc integer REFERENCES s_person(link),
    directorc boolean
);
CREATE TABLE t_taskdoc_swork (
    link serial PRIMARY KEY,
    s_taskdoc integer NOT NULL REFERENCES taskdoc(link) ON DELETE CASCADE,
    s_work integer REFERENCES s_work(link) NOT NULL
);
CREATE TABLE taskdocsequence (
    link serial PRIMARY KEY,
    s_task integer NOT NULL REFERENCES s_task(link) ON DELETE CASCADE,
    taskdocc integer REFERENCES taskdoc(link) ON DELETE CASCADE NOT NULL,
    taskdocp integer REFERENCES taskdoc(link) ON DELETE CASCADE NOT NULL,
    type smallint,
    level integer,
    xor boolean,
    cond text,
    pmustbedone boolean
);
INSERT INTO s_task (code, name, s_work, dh1, dh2, duration, ndays, s_person, personformula, beginformula, beginwarn, endformula, endwarn) VALUES
    ('PREPARE', 'Подготовка ревизии', 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
    ('PASS', 'Проведение ревизии', 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
    ('FORMALIZE', 'Оформление результатов', 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
    ('RESP', 'Меры ответственности', 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
    ('5', 'Плановая ревизия', 1, NULL, NULL, 30, 0, NULL, NULL, NULL, NULL, NULL, NULL);
INSERT INTO taskdoc (s_task, s_docvid, type, duration, initial) VALUES (5, 2, 0, 5, true), (5, 1, 0, 10, NULL);
INSERT INTO taskdocsequence (s_task, taskdocc, taskdocp, type, level) VALUES (5, 2, 1, 0, 1);
INSERT INTO tasksequence (s_task, s_taskc) VALUES (1, 5);

-- DICTIONARY_SKURS: Курсы валют
CREATE TABLE kurs (
    link serial PRIMARY KEY,
    s_val integer REFERENCES s_val(link) NOT NULL,
    dt date NOT NULL,
    summa numeric(18,4) NOT NULL
);
INSERT INTO kurs (s_val, dt, summa) VALUES
    (2, '2026-01-01', 92.5000),
    (2, '2026-06-01', 88.1000);

-- ===== end of dictionaries =====
-- ===== Audits, violations, financing, information, documents (Allabex.Revizor.DomainControllers: Reviz*, FactNar*, Financ*, Info*, Documents*) =====
-- Tasks of an audit are its documents (REVIZDOC) with a term: overdue when the term has passed
-- and the document is not executed.
-- S_* columns hold LINKs of the dictionaries (SORG, SPERSON, SPLAN, SWORK, SNAR, SVBUDJ, ...).
-- Audits (RevizListController / RevizUpdController). STATUS: RevizStatus.
CREATE TABLE reviz (
    link serial PRIMARY KEY,
    number text,
    dt date,
    dt1 date,
    dt2 date,
    dtmoney1 date,
    dtmoney2 date,
    s_plan integer,
    s_work integer,
    s_rtema integer,
    s_rosnov integer,
    s_person_closed integer,
    status integer NOT NULL DEFAULT 0,
    cost numeric(18,2),
    reviz_obj_type integer NOT NULL DEFAULT 0,
    auto boolean                   -- added to its plan by the auto-plan (AutoCalc.AutoPlanController.Get)
);
-- Audited organisations of an audit.
CREATE TABLE t_reviz_sorg (
    link serial PRIMARY KEY,
    reviz integer NOT NULL REFERENCES reviz(link) ON DELETE CASCADE,
    s_orgp integer,                -- organisation that performs the audit (combined audits: several)
    s_orgc integer,                -- organisation audited
    s_person integer               -- person audited (an audit of a person)
);
-- Auditors of an audit.
CREATE TABLE t_reviz_sperson (
    link serial PRIMARY KEY,
    reviz integer NOT NULL REFERENCES reviz(link) ON DELETE CASCADE,
    s_person integer NOT NULL
);
-- Participation periods of the auditors.
CREATE TABLE person_part (
    link serial PRIMARY KEY,
    reviz integer NOT NULL REFERENCES reviz(link) ON DELETE CASCADE,
    s_person integer NOT NULL,
    dt1 date NOT NULL,
    dt2 date NOT NULL
);
-- Programme questions of an audit and the auditors who answer them.
CREATE TABLE t_reviz_srprog (
    link serial PRIMARY KEY,
    reviz integer NOT NULL REFERENCES reviz(link) ON DELETE CASCADE,
    s_rprog integer NOT NULL
);
CREATE TABLE progperson (
    link serial PRIMARY KEY,
    reviz integer NOT NULL REFERENCES reviz(link) ON DELETE CASCADE,
    t_reviz_srprog integer NOT NULL REFERENCES t_reviz_srprog(link) ON DELETE CASCADE,
    s_person integer NOT NULL
);
-- Costs of an audit by norm and kind of work (S_ORG: the kind of work, the name the cost grid reads).
CREATE TABLE revizcost (
    link serial PRIMARY KEY,
    reviz integer NOT NULL REFERENCES reviz(link) ON DELETE CASCADE,
    s_rnorm integer,
    s_org integer,
    val numeric(18,2)
);
-- Calculated indicators of the performed work (defined in s_calc; FORMULA: an expression over
-- [CODE] of other indicators): values per audit and audited organisation; check rules
-- (EXPR: a condition over [CODE] that must hold).
CREATE TABLE revizcalc (
    link serial PRIMARY KEY,
    reviz integer NOT NULL REFERENCES reviz(link) ON DELETE CASCADE,
    s_orgc integer NOT NULL DEFAULT 0,
    s_calc integer NOT NULL REFERENCES s_calc(link) ON DELETE CASCADE,
    val text,
    UNIQUE (reviz, s_orgc, s_calc)
);
CREATE TABLE revizcheck (
    link serial PRIMARY KEY,
    name text NOT NULL,
    expr text NOT NULL
);
-- Violations found (sums, budget, type) and their removal.
CREATE TABLE factnar (
    link serial PRIMARY KEY,
    reviz integer NOT NULL REFERENCES reviz(link) ON DELETE CASCADE,
    s_orgc integer,
    s_rprog integer,
    s_nar integer,
    s_vbudj integer,
    dtnar date,
    dtdetect date,
    s_personp integer,
    s_personc integer,
    summa numeric(18,2),
    repayment boolean NOT NULL DEFAULT false,
    ord integer,
    content text
);
CREATE TABLE factnarrem (
    link serial PRIMARY KEY,
    factnar integer NOT NULL REFERENCES factnar(link) ON DELETE CASCADE,
    dt date,
    summa numeric(18,2),
    content text
);
-- Financing of damages by period (month or quarter) and status (FinancStatus).
CREATE TABLE financ (
    link serial PRIMARY KEY,
    reviz integer REFERENCES reviz(link) ON DELETE CASCADE,
    factnar integer REFERENCES factnar(link) ON DELETE CASCADE,
    sorgc integer,
    sorgp integer,                 -- the financial body
    s_podrazdel integer,
    s_vbudj integer,
    s_minvo integer,
    s_cst integer,
    s_st integer,
    s_rash integer,
    s_nacproj integer,
    s_addbk integer,
    dt1 date NOT NULL,
    dt2 date NOT NULL,
    summa numeric(18,2),
    status integer NOT NULL DEFAULT 1
);
-- Information records of an audit.
CREATE TABLE info (
    link serial PRIMARY KEY,
    reviz integer REFERENCES reviz(link) ON DELETE CASCADE,
    s_info integer,
    s_nar integer,
    s_orgc integer,                -- organisation the information is about
    s_orgp integer,                -- organisation that gives it
    s_orgr integer,                -- organisation it is sent to
    s_person integer,
    s_val integer,                 -- currency of SUMMAVAL
    dt date,
    summa numeric(18,2),
    summaval numeric(18,2),
    content text
);
-- Property values of an information record (T_SINFO_SPROP of the edited record).
CREATE TABLE infoprop (
    link serial PRIMARY KEY,
    info integer NOT NULL REFERENCES info(link) ON DELETE CASCADE,
    s_prop integer,
    val text
);
-- Documents (of an audit, or examined in it when TESTED): type, number, date, file; the end
-- and approval dates (overdue: end passed and not approved) are added with the task documents below.
CREATE TABLE revizdoc (
    link serial PRIMARY KEY,
    reviz integer REFERENCES reviz(link) ON DELETE CASCADE,
    s_plan integer,                -- a document of a plan of audits
    s_personorg integer,           -- the person of the audited organisation
    s_docvid integer,
    type integer NOT NULL DEFAULT 1,
    number text,
    dt date,
    tested boolean NOT NULL DEFAULT false,
    content text,
    s_orgcorr integer,             -- correspondent: organisation, department, person
    s_otdelcorr integer,
    s_personcorr integer,
    files integer                  -- the attached files (FilesUpdController)
);
-- Persons of a document, violations it removes, people responsible for violations (fines
-- within the limits of the violation and the post), its properties (DOCUMENTS: the document).
CREATE TABLE revizdocperson (
    link serial PRIMARY KEY,
    documents integer NOT NULL REFERENCES revizdoc(link) ON DELETE CASCADE,
    s_person integer NOT NULL
);
CREATE TABLE revizdocorg (
    link serial PRIMARY KEY,
    documents integer NOT NULL REFERENCES revizdoc(link) ON DELETE CASCADE,
    s_org integer NOT NULL
);
CREATE TABLE narremove (
    link serial PRIMARY KEY,
    documents integer NOT NULL REFERENCES revizdoc(link) ON DELETE CASCADE,
    factnar integer REFERENCES factnar(link) ON DELETE CASCADE,
    summa numeric(18,2)
);
CREATE TABLE respons (
    link serial PRIMARY KEY,
    documents integer NOT NULL REFERENCES revizdoc(link) ON DELETE CASCADE,
    s_person integer,
    s_nar integer,
    s_respons integer,
    summa numeric(18,2)
);
CREATE TABLE docprop (
    link serial PRIMARY KEY,
    documents integer NOT NULL REFERENCES revizdoc(link) ON DELETE CASCADE,
    s_prop integer,
    val text
);
-- Certificate (act) rows of an audit with their persons and organisations.
CREATE TABLE certif (
    link serial PRIMARY KEY,
    reviz integer NOT NULL REFERENCES reviz(link) ON DELETE CASCADE,
    number text,
    dt date,
    content text
);
CREATE TABLE t_certif_sperson (
    link serial PRIMARY KEY,
    certif integer NOT NULL REFERENCES certif(link) ON DELETE CASCADE,
    s_person integer NOT NULL
);
CREATE TABLE t_certif_sorg (
    link serial PRIMARY KEY,
    certif integer NOT NULL REFERENCES certif(link) ON DELETE CASCADE,
    s_org integer NOT NULL
);
-- Values entered earlier into a field (PreviousListController): the drop-down of previous values.
CREATE TABLE previous_value (
    link serial PRIMARY KEY,
    tbl text NOT NULL,
    col text NOT NULL,
    val text NOT NULL,
    dt timestamp NOT NULL DEFAULT clock_timestamp()
);
-- ===== end of audits, violations, financing, information, documents =====

-- ===== Reports (Allabex.Revizor.DomainControllers.ReportsController) =====
-- A report: its query (values of the parameters are passed as parameters @name) and its
-- parameters (the form: control type, dictionary, the dictionary's condition "FIELD=@param;...").
CREATE TABLE report (
    link serial PRIMARY KEY,
    var_code text NOT NULL UNIQUE,
    name text NOT NULL,
    query text NOT NULL
);
CREATE TABLE report_param (
    link serial PRIMARY KEY,
    report integer NOT NULL REFERENCES report(link) ON DELETE CASCADE,
    name text NOT NULL,
    caption text,
    control_type text NOT NULL DEFAULT 'EditBox',
    dict_code text,
    where_cond text,
    ord integer NOT NULL DEFAULT 0
);
-- The audit certificate the audit editor prints (Edit.aspx).
INSERT INTO report (var_code, name, query) VALUES ('422A_9761_32C5EA3B6454', 'Справка о ревизии',
    'SELECT r.number AS "Номер", r.dt AS "Дата", r.dt1 AS "Начало", r.dt2 AS "Окончание", ' ||
    '(SELECT count(*) FROM factnar f WHERE f.reviz = r.link) AS "Нарушений", ' ||
    '(SELECT sum(f.summa) FROM factnar f WHERE f.reviz = r.link) AS "Сумма нарушений" ' ||
    'FROM reviz r WHERE r.link = @_nReviz AND (NOT COALESCE(@iNotNull, false) OR EXISTS (SELECT 1 FROM factnar f WHERE f.reviz = r.link))');
INSERT INTO report_param (report, name, caption, control_type, ord)
SELECT link, '@_nReviz', 'Ревизия', 'NumericBox', 1 FROM report WHERE var_code = '422A_9761_32C5EA3B6454'
UNION ALL
SELECT link, '@iNotNull', 'Только с нарушениями', 'CheckBox', 2 FROM report WHERE var_code = '422A_9761_32C5EA3B6454';
-- ===== end of reports =====

-- ===== Administration (AdminComplex, AccessSelection, AccessToolBar; UsersController, AccessObjController, AccessToolbarController) =====
-- Note shown beside a user in the users list.
ALTER TABLE users ADD COLUMN note text;

-- Groups of users, listed beside the users.
CREATE TABLE user_groups (
    id serial PRIMARY KEY,
    name text NOT NULL UNIQUE,
    note text
);
INSERT INTO user_groups (name, note) VALUES ('Администраторы', 'Администрирование комплекса');
UPDATE users SET note = 'Администратор' WHERE login = 'admin';

-- The administration menu: no access by default (access_base 0), given to the administrator.
INSERT INTO objects (link, parent_link, code, name, image, plugin_name, plugin_name_web, node_type, node_style, access_base, ord) VALUES
    (100, 10, 'MENU_ADMIN', 'Администрирование', 'admin', NULL, NULL, 0, 1, 0, 3),
    (101, 100, 'MENU_USERS', 'Пользователи и права доступа', 'users', 'AdminComplex', 'AdminComplex.aspx', 2, 1, 0, 1),
    (102, 100, 'MENU_CALENDAR', 'Календарь рабочих дней', 'calendar', 'Calendar', 'Calendar.aspx', 2, 1, 0, 2);
SELECT setval('objects_link_seq', (SELECT max(link) FROM objects));
INSERT INTO user_access (login, link, access) VALUES ('admin', 100, 1), ('admin', 101, 1), ('admin', 102, 1);
-- ===== end of administration =====

-- ===== Maps (the Map control, Allabex.Core.DomainObjects.FeatureSerializers.MapLayerModel) =====
-- A map by its code (the OKATO of the region it shows) and its shapes: points "x y,x y,..." in map
-- units (y grows downwards), type RegionTypes: 0 region, 1 capital, 2 city, 3 town.
CREATE TABLE maps (
    map_id text PRIMARY KEY,
    title text NOT NULL
);
CREATE TABLE map_shapes (
    id serial PRIMARY KEY,
    map_id text NOT NULL REFERENCES maps(map_id) ON DELETE CASCADE,
    name text NOT NULL,
    okato text,
    type integer NOT NULL DEFAULT 0,
    points text NOT NULL,
    title_x integer NOT NULL DEFAULT 0,
    title_y integer NOT NULL DEFAULT 0,
    ord integer NOT NULL DEFAULT 0
);
INSERT INTO maps (map_id, title) VALUES ('00', 'Регионы');
INSERT INTO map_shapes (map_id, name, okato, type, points, title_x, title_y, ord) VALUES
    ('00', 'Северный район', '01', 0, '0 0,400 0,400 180,220 260,0 200', 0, 0, 1),
    ('00', 'Южный район', '02', 0, '0 200,220 260,400 180,400 400,0 400', 0, 0, 2),
    ('00', 'Центр', '03', 1, '190 190,250 190,250 240,190 240', 200, 250, 3);
-- ===== end of maps =====
-- ===== task documents (the task grid) =====
-- The task of a document, the document it follows (LINK_SELF), its end and approval dates.
ALTER TABLE revizdoc ADD COLUMN s_task integer REFERENCES s_task(link);
ALTER TABLE revizdoc ADD COLUMN link_self integer REFERENCES revizdoc(link) ON DELETE SET NULL;
ALTER TABLE revizdoc ADD COLUMN dtend date;
ALTER TABLE revizdoc ADD COLUMN dtutv date;
-- ===== end of task documents =====
-- ===== files: files attached to documents and document kinds (FilesUpdController) =====
CREATE TABLE files (
    link serial PRIMARY KEY,
    name text NOT NULL,
    body bytea NOT NULL
);
-- ===== end of files =====
-- ===== the document form (FormUpdDocuments), documents examined (TestedDocuments), certificate rows (FormRowCertif) =====
ALTER TABLE revizdoc ADD COLUMN s_person integer, ADD COLUMN s_delo integer, ADD COLUMN vol numeric,
    ADD COLUMN comment text, ADD COLUMN result text, ADD COLUMN s_personp integer,
    ADD COLUMN s_rdoc integer REFERENCES s_rdoc(link);
ALTER TABLE narremove ADD COLUMN content text, ADD COLUMN result text;
ALTER TABLE respons ADD COLUMN val numeric(18,2);
-- Limits of a fine for a violation and a kind of responsibility (FillMinMax).
ALTER TABLE t_snar_srespons ADD COLUMN min_val numeric(18,2), ADD COLUMN max_val numeric(18,2);
-- A certificate row is a document of the audit with its period.
ALTER TABLE certif ADD COLUMN documents integer REFERENCES revizdoc(link) ON DELETE CASCADE,
    ADD COLUMN dt1 date, ADD COLUMN dt2 date;
-- Reimbursement by violation kind in a document (DTDocMoney).
CREATE TABLE docmoney (
    link serial PRIMARY KEY,
    documents integer NOT NULL REFERENCES revizdoc(link) ON DELETE CASCADE,
    s_nar integer NOT NULL REFERENCES s_nar(link),
    summa numeric(18,2),
    checked boolean NOT NULL DEFAULT false
);
-- Tabs of the document form hidden for a document kind (IsTabVisible).
CREATE TABLE t_sdocvid_tab (
    link serial PRIMARY KEY,
    s_docvid integer NOT NULL REFERENCES s_docvid(link) ON DELETE CASCADE,
    tab text NOT NULL
);
-- DICTIONARY_SDELO: the case (file) a document is kept in (FormUpdDocuments' dictSDELO).
CREATE TABLE s_delo (
    link serial PRIMARY KEY,
    code text,
    name text
);
INSERT INTO s_delo (code, name) VALUES ('01-05', 'Акты ревизий');
-- ===== end of the document form, documents examined, certificate rows =====
-- ===== the money an audit checked (RevizUpdController.CheckFinanc, the financing tab of violations) =====
-- A financing (FINANC) checked by an audit for the user's organisation; AGAIN: another audit had checked it before.
CREATE TABLE revizmoney (
    link serial PRIMARY KEY,
    reviz integer NOT NULL REFERENCES reviz(link) ON DELETE CASCADE,
    financ integer NOT NULL REFERENCES financ(link) ON DELETE CASCADE,
    s_org integer,
    again boolean NOT NULL DEFAULT false
);
-- The removal of a violation (FormRowFactNarRem): the kind of violation it had and a note.
ALTER TABLE factnarrem ADD COLUMN s_nar integer;
ALTER TABLE factnarrem ADD COLUMN note text;
-- The order of the property values of an information record (FormUpdInfo sorts them by ORD).
ALTER TABLE infoprop ADD COLUMN ord integer;
-- ===== end of the money an audit checked =====
-- ===== audit window and common tab (Edit.aspx, Common.aspx, RevizCommon.aspx; RevizUpdController.Edit.cs) =====
-- The participation periods of an auditor belong to his row of the audit's auditors.
ALTER TABLE person_part ADD COLUMN IF NOT EXISTS t_reviz_sperson integer REFERENCES t_reviz_sperson(link) ON DELETE CASCADE;
-- The audit's basis: further text and the basis document (a document of the audit).
ALTER TABLE reviz ADD COLUMN IF NOT EXISTS extosnov text;
ALTER TABLE reviz ADD COLUMN IF NOT EXISTS docosnov integer;
-- The period in which a programme question of an audit is checked (within the audit's dates).
ALTER TABLE t_reviz_srprog ADD COLUMN IF NOT EXISTS dt1 date;
ALTER TABLE t_reviz_srprog ADD COLUMN IF NOT EXISTS dt2 date;
-- The theme whose programme an audit question belongs to (SetAutoProg fills the programme of a theme).
ALTER TABLE s_rprog ADD COLUMN IF NOT EXISTS s_rtema integer REFERENCES s_rtema(link) ON DELETE SET NULL;
-- Properties every record of a dictionary gets by default, and their values for the audited
-- organisations and the persons of an audit.
CREATE TABLE sprop_default (
    link serial PRIMARY KEY,
    dict_code text NOT NULL,
    s_prop integer NOT NULL REFERENCES s_prop(link) ON DELETE CASCADE
);
CREATE TABLE t_reviz_orgprop (
    link serial PRIMARY KEY,
    reviz integer NOT NULL REFERENCES reviz(link) ON DELETE CASCADE,
    s_org integer,
    s_prop integer,
    val text
);
CREATE TABLE t_reviz_personprop (
    link serial PRIMARY KEY,
    reviz integer NOT NULL REFERENCES reviz(link) ON DELETE CASCADE,
    s_person integer,
    s_prop integer,
    val text
);
-- The kind of work a new audit gets (the DEFAULT property of the kinds-of-work dictionary).
INSERT INTO obj_properties (obj_code, code, category, name, data_type, ext_value, default_value, ord) VALUES
    ('DICTIONARY_SWORK', 'DEFAULT', 'Вид', 'Вид работ по умолчанию', 'INT', NULL, NULL, 1);
UPDATE s_rprog SET s_rtema = (SELECT min(link) FROM s_rtema);
-- ===== end of audit window and common tab =====
-- ===== methods of filling, not flags (AutoCorrControl, EditSDOCVID, FormRowTaskDoc, EditSCalc) =====
-- AUTOCORR, AUTOSIGN, AUTOPERSON hold the chosen value of AutoCorrMethod / AutoSignMethod /
-- AutoPersonMethod (NULL - not filled); NUMDOCVID is the "numbered by document kind" flag and
-- FILES the files of a document kind (FilesUpdController).
ALTER TABLE s_docvid ALTER COLUMN autocorr TYPE integer USING CASE WHEN autocorr THEN 1 END;
ALTER TABLE s_docvid ALTER COLUMN autosign TYPE integer USING CASE WHEN autosign THEN 0 END;
ALTER TABLE s_docvid ALTER COLUMN numdocvid TYPE boolean USING numdocvid <> 0;
ALTER TABLE s_docvid ALTER COLUMN files TYPE integer USING NULL;
ALTER TABLE taskdoc ALTER COLUMN autocorr TYPE integer USING CASE WHEN autocorr THEN 1 END;
ALTER TABLE taskdoc ALTER COLUMN autosign TYPE integer USING CASE WHEN autosign THEN 0 END;
ALTER TABLE s_calc ALTER COLUMN autoperson TYPE integer USING CASE WHEN autoperson THEN 0 END;
-- The organisation editor (EditSOrg): its classifiers (OKFS, OKVED, OKOPF, KBK) and the contacts and
-- addresses of each period of its history (ORG_HIST).
CREATE TABLE s_okfs (link serial PRIMARY KEY, code text, name text);
CREATE TABLE s_okved (link serial PRIMARY KEY, code text, name text);
CREATE TABLE s_okopf (link serial PRIMARY KEY, code text, name text);
CREATE TABLE s_kbk (link serial PRIMARY KEY, code text, name text);
INSERT INTO s_okfs (code, name) VALUES ('12', 'Федеральная собственность'), ('13', 'Собственность субъектов Российской Федерации');
INSERT INTO s_okved (code, name) VALUES ('84.11', 'Деятельность органов государственного управления'), ('85.14', 'Образование среднее общее');
INSERT INTO s_okopf (code, name) VALUES ('75204', 'Государственные казенные учреждения'), ('75203', 'Государственные бюджетные учреждения');
INSERT INTO s_kbk (code, name) VALUES ('0701', 'Дошкольное образование'), ('0702', 'Общее образование');
ALTER TABLE s_org ADD COLUMN s_okfs integer REFERENCES s_okfs(link);
ALTER TABLE s_org ADD COLUMN s_okved integer REFERENCES s_okved(link);
ALTER TABLE s_org ADD COLUMN s_okopf integer REFERENCES s_okopf(link);
ALTER TABLE s_org ADD COLUMN s_kbk integer REFERENCES s_kbk(link);
ALTER TABLE org_hist ADD COLUMN phone text;
ALTER TABLE org_hist ADD COLUMN fax text;
ALTER TABLE org_hist ADD COLUMN email text;
ALTER TABLE org_hist ADD COLUMN cntperson integer;
ALTER TABLE org_hist ADD COLUMN s_adru integer REFERENCES s_adr(link);
ALTER TABLE org_hist ADD COLUMN s_adrf integer REFERENCES s_adr(link);
-- XOR of a document sequence is the number of its "any of" group (FormRowTaskDocSequence), not a flag.
ALTER TABLE taskdocsequence ALTER COLUMN xor TYPE integer USING CASE WHEN xor THEN 1 END;
-- ===== end of methods of filling =====
