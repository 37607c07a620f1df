-- Demo data for the example: a plan for 2027 (the dictionary s_plan, its code is the year; link 2 after
-- the seed plan of schema.sql) and organisations with their audit history.
INSERT INTO s_plan (code, name) VALUES ('2027', 'План ревизий на 2027 год');
INSERT INTO s_org (name, periodicity, last_reviz) VALUES
    ('МУП "Водоканал"', 2, '2025-03-20'),
    ('ГБУ "Центр занятости"', 3, '2025-10-01'),
    ('Администрация поселения', 1, '2026-05-14'),
    ('МКОУ "Школа № 5"', 3, NULL),
    ('ГБУЗ "Районная больница"', 2, '2024-11-30');
-- An audit already in the plan (reviz.s_plan) with its audited organisation (t_reviz_sorg.s_orgc).
WITH r AS (INSERT INTO reviz (number, s_plan) SELECT 'Р-1', link FROM s_plan WHERE code = '2027' RETURNING link)
INSERT INTO t_reviz_sorg (reviz, s_orgc) SELECT r.link, o.link FROM r, s_org o WHERE o.name = 'Администрация поселения';
