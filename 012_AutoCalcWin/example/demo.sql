-- Demo data for the example: a plan for 2027 and organisations with their audit history.
INSERT INTO plan_list (link, name, plan_year) VALUES (1, 'План ревизий на 2027 год', 2027);
SELECT setval('plan_list_link_seq', 1);
INSERT INTO s_org (name, periodicity, last_reviz) VALUES
    ('МУП "Водоканал"', 2, '2025-03-20'),
    ('ГБУ "Центр занятости"', 3, '2025-10-01'),
    ('Администрация поселения', 1, '2026-05-14'),
    ('МКОУ "Школа № 5"', 3, NULL),
    ('ГБУЗ "Районная больница"', 2, '2024-11-30');
INSERT INTO plan_reviz (plan, org) SELECT 1, link FROM s_org WHERE name = 'Администрация поселения';
