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
    access_base integer NOT NULL DEFAULT 1,      -- access when the user has no own row in user_access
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
    (3, 2, 'REVIZ_LIST', 'Список ревизий', 'reviz', 'RevizList', 'RevizList.aspx@LINK@CODE@TITLE', 1, 0, 1),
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
SELECT setval('objects_link_seq', (SELECT max(link) FROM objects));

INSERT INTO obj_properties (obj_code, code, category, name, data_type, ext_value, default_value, ord) VALUES
    ('DICTIONARY_SORG', 'PAGE_SIZE', 'Вид', 'Строк на странице', 'INT', NULL, '50', 1),
    ('DICTIONARY_SORG', 'SHOW_DELETED', 'Вид', 'Показывать удаленные', 'BIT', NULL, '0', 2),
    ('DICTIONARY_SORG', 'SORT', 'Вид', 'Сортировка', 'CASE', 'CODE=По коду;NAME=По наименованию', 'NAME', 3);

-- ===== Plans of audits and the auto-plan (Allabex.Revizor.DomainControllers.Plan / .AutoCalc, 012_AutoCalcWin) =====
-- Plans of audits, one per year (PlanListController).
CREATE TABLE plan_list (
    link serial PRIMARY KEY,
    name text NOT NULL,
    plan_year integer NOT NULL
);

-- Organisations the auto-plan chooses from: an audit is due every `periodicity` years
-- after the year of the last one (last_reviz NULL: never audited, always due).
CREATE TABLE plan_org (
    link serial PRIMARY KEY,
    name text NOT NULL,
    periodicity integer NOT NULL DEFAULT 1 CHECK (periodicity > 0),
    last_reviz date
);

-- Audits of a plan: one per organisation; auto = added by the auto-plan (AutoPlanController.Get).
CREATE TABLE plan_reviz (
    link serial PRIMARY KEY,
    plan integer NOT NULL REFERENCES plan_list(link) ON DELETE CASCADE,
    org integer NOT NULL REFERENCES plan_org(link),
    auto boolean NOT NULL DEFAULT false,
    UNIQUE (plan, org)
);
-- ===== end of plans and the auto-plan =====

-- ===== Audits, violations, financing, information, documents (Allabex.Revizor.DomainControllers: Reviz*, FactNar*, Financ*, Info*, Documents*, Kurs*) =====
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
    reviz_obj_type integer NOT NULL DEFAULT 0
);
-- Audited organisations of an audit.
CREATE TABLE t_reviz_sorg (
    link serial PRIMARY KEY,
    reviz integer NOT NULL REFERENCES reviz(link) ON DELETE CASCADE,
    s_orgp integer,                -- organisation that performs the audit (combined audits: several)
    s_orgc integer                 -- organisation audited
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
    s_rprog integer NOT NULL,
    s_person integer NOT NULL
);
-- Costs of an audit by norm and kind of work.
CREATE TABLE revizcost (
    link serial PRIMARY KEY,
    reviz integer NOT NULL REFERENCES reviz(link) ON DELETE CASCADE,
    s_rnorm integer,
    s_work integer,
    summa numeric(18,2)
);
-- Calculated indicators of the performed work: definitions (FORMULA: an expression over
-- [CODE] of other indicators), values per audit and audited organisation, check rules
-- (EXPR: a condition over [CODE] that must hold).
CREATE TABLE revizcalc_def (
    link serial PRIMARY KEY,
    code text NOT NULL UNIQUE,
    name text NOT NULL,
    type smallint NOT NULL DEFAULT 2,
    formula text,
    ord integer NOT NULL DEFAULT 0
);
CREATE TABLE revizcalc (
    link serial PRIMARY KEY,
    reviz integer NOT NULL REFERENCES reviz(link) ON DELETE CASCADE,
    s_orgc integer NOT NULL DEFAULT 0,
    s_calc integer NOT NULL REFERENCES revizcalc_def(link) ON DELETE CASCADE,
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
    s_vbudj integer,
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
-- Property values of an information record.
CREATE TABLE t_sinfo_sprop (
    link serial PRIMARY KEY,
    info integer NOT NULL REFERENCES info(link) ON DELETE CASCADE,
    s_prop integer,
    val text
);
-- Documents (of an audit, or examined in it when TESTED): type, number, dates, the term
-- and the execution date (overdue: term passed and not executed), file.
CREATE TABLE revizdoc (
    link serial PRIMARY KEY,
    reviz integer REFERENCES reviz(link) ON DELETE CASCADE,
    s_docvid integer,
    type integer NOT NULL DEFAULT 1,
    number text,
    dt date,
    dt_term date,
    dt_exec date,
    tested boolean NOT NULL DEFAULT false,
    content text,
    files integer                  -- the attached files (FilesUpdController)
);
-- Persons of a document, violations it removes, people responsible for violations (fines
-- within the limits of the violation and the post), its properties (DOCUMENTS: the document).
CREATE TABLE revizdocperson (
    link serial PRIMARY KEY,
    documents integer NOT NULL REFERENCES revizdoc(link) ON DELETE CASCADE,
    s_person integer NOT NULL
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
-- Tasks of an audit (documents to prepare) and their order.
CREATE TABLE taskdoc (
    link serial PRIMARY KEY,
    reviz integer REFERENCES reviz(link) ON DELETE CASCADE,
    s_task integer,
    s_docvid integer,
    name text,
    dt_plan date,
    dt_fact date
);
CREATE TABLE taskdocsequence (
    link serial PRIMARY KEY,
    prev integer NOT NULL REFERENCES taskdoc(link) ON DELETE CASCADE,
    next integer NOT NULL REFERENCES taskdoc(link) ON DELETE CASCADE
);
-- Currency rates (KursListController): the rate of a currency from a date on.
CREATE TABLE kurs (
    link serial PRIMARY KEY,
    s_val integer NOT NULL,        -- the currency (dictionary SVAL)
    dt date NOT NULL,
    kurs numeric(18,6) NOT NULL CHECK (kurs > 0),
    UNIQUE (s_val, dt)
);
-- ===== end of audits, violations, financing, information, documents =====
