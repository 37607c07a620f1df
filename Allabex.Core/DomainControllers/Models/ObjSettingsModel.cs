/*
 * Holds the object tree, a user list and the properties of one selected object for property
 * settings. LoadProperties reads the property definitions, resolves each value for a given user,
 * and replaces Properties with a fresh set. SaveProperties writes back only the properties marked
 * as changed, for one user id. Common values are stored under user id 0, so saving with 0 changes
 * what every user without an own value sees.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Allabex.Core.Data;
using Allabex.Core.DomainObjects;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.DomainObjects.Settings;
using Allabex.Core.Nodes;

namespace Allabex.Core.DomainControllers.Models
{
    /// <summary>
    /// Модель настройки свойств объектов: дерево объектов, пользователи и свойства выбранного объекта.
    /// </summary>
    [Serializable]
    public class ObjSettingsModel : TreeModel
    {
        /// <summary>
        /// Properties starts empty, so SaveProperties called before any LoadProperties writes
        /// nothing.
        /// </summary>
        public ObjSettingsModel(ITreeStruct<ILeaf> tree, UserList users)
            : base(tree)
        {
            Users = users;
            Properties = new PropertiesStructure();
        }

        public UserList Users { get; private set; }

        /// <summary>
        /// Свойства выбранного объекта
        /// </summary>
        public PropertiesStructure Properties { get; private set; }

        /// <summary>
        /// Загружает свойства объекта (все или одно) со значениями пользователя
        /// (его собственными, иначе общими, иначе значениями по умолчанию).
        /// </summary>
        internal void LoadProperties(string objCode, string propCode, int userId)
        {
            // The two left joins pick the user's own value row and the user-0 row. COALESCE
            // prefers the own value, then the common one, then the definition's default. Example:
            // no own row, common "5", default "1" gives "5". A null or empty propCode selects
            // every property of the object; otherwise only that code is selected.
            var table = DataAccess.Fill(
                "SELECT p.code, p.category, p.name, p.data_type, p.type_name, p.ext_value, " +
                "COALESCE(u.value, c.value, p.default_value) AS value " +
                "FROM obj_properties p " +
                "LEFT JOIN obj_property_values u ON u.obj_code = p.obj_code AND u.prop_code = p.code AND u.user_id = @user " +
                "LEFT JOIN obj_property_values c ON c.obj_code = p.obj_code AND c.prop_code = p.code AND c.user_id = 0 " +
                "WHERE p.obj_code = @obj AND (@prop = '' OR p.code = @prop) ORDER BY p.ord, p.code",
                DataAccess.Param("obj", objCode), DataAccess.Param("prop", propCode ?? string.Empty), DataAccess.Param("user", userId));
            var properties = new PropertiesStructure();
            foreach (DataRow row in table.Rows)
            {
                var property = new ObjProperty
                                   {
                                       ObjCode = objCode,
                                       Code = (string)row["code"],
                                       Category = (string)row["category"],
                                       Name = (string)row["name"],
                                       DataType = (string)row["data_type"],
                                       TypeName = row["type_name"] as string,
                                       Value = row["value"] as string
                                   };
                // ext_value holds the choice text, passed unchanged to CaseList or MCaseList.
                // MCASE also receives the resolved value. BIT gets a fixed two-entry list, and any
                // other data type leaves ExtValue unset.
                var choices = row["ext_value"] as string;
                switch (property.DataType)
                {
                    case "BIT":
                        property.ExtValue = new List<string> { "Нет", "Да" };
                        break;
                    case "CASE":
                    case "COMBO":
                        property.ExtValue = new CaseList(choices);
                        break;
                    case "MCASE":
                        property.ExtValue = new MCaseList(choices, property.Value);
                        break;
                }
                // The key joins category, name and code with no separator, which also fixes the
                // dictionary order. Properties is assigned only after the loop, so a failure part
                // way through leaves the earlier set in place.
                properties.Items.Add(property.Category + property.Name + property.Code, property);
            }
            Properties = properties;
        }

        /// <summary>
        /// Сохраняет измененные свойства для пользователя (0 - общие для всех пользователей).
        /// </summary>
        public void SaveProperties(int userId)
        {
            foreach (var property in Properties.Items.Values)
            {
                if (!property.Changed)
                {
                    continue;
                }
                // The upsert on (obj_code, prop_code, user_id) makes a repeated save overwrite the
                // value instead of adding a row. Changed is cleared after each write, so if a
                // later write throws, only the properties not yet saved stay marked.
                DataAccess.ExecuteNonQuery(
                    "INSERT INTO obj_property_values (obj_code, prop_code, user_id, value) VALUES (@obj, @prop, @user, @value) " +
                    "ON CONFLICT (obj_code, prop_code, user_id) DO UPDATE SET value = EXCLUDED.value",
                    DataAccess.Param("obj", property.ObjCode), DataAccess.Param("prop", property.Code),
                    DataAccess.Param("user", userId), DataAccess.Param("value", property.Value));
                property.Changed = false;
            }
        }
    }
}
