using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using NHibernate;
using NHibernate.Cfg.MappingSchema;
using NHibernate.Mapping.ByCode;

namespace Quanedex.Common.DbUtil
{
    /// <summary>
    /// Die Abbildung der Entitäten (Namensräume Quanedex.Entities, Quanedex.Entities.Settings, Quanedex.Common.Entities)
    /// auf die Datenbank, nach einer Konvention: Tabelle und Spalten heißen wie Klasse und Eigenschaften, Bezüge auf andere
    /// Entitäten sind Fremdschlüssel (Eigenschaft + "Id"), Listen gehören über den Rückbezug ihrer Elemente zum Besitzer.
    /// </summary>
    internal static class EntityMapping
    {
        private const int MaxNameLength = 31;
        private const int MaxStringLength = 255;

        private static readonly string[] Namespaces = { "Quanedex.Entities", "Quanedex.Entities.Settings", "Quanedex.Common.Entities" };

        // Texte, die ganze Meldungen, Dateien, Protokolle oder Serverantworten (Response) aufnehmen.
        private static readonly string[] LongTextParts = { "Xml", "Text", "Daten", "Data", "Nachricht", "Message", "Inhalt", "Content", "Protokoll", "Log", "Fehler", "Beschreibung", "Exception" };

        internal static IReadOnlyList<Type> EntityTypes { get; } = typeof(EntityMapping).Assembly.GetTypes()
            .Where(x => x.IsClass && !x.IsNested && Namespaces.Contains(x.Namespace) && x.GetProperty("Id") != null)
            .ToList();

        internal static HbmMapping Create(IEnumerable<Type> types)
        {
            var mapper = new ConventionModelMapper();
            mapper.IsEntity((type, declared) => EntityTypes.Contains(type));
            mapper.IsRootEntity((type, declared) => EntityTypes.Contains(type) && !EntityTypes.Contains(type.BaseType));
            mapper.IsTablePerClassHierarchy((type, declared) => EntityTypes.Any(x => x.BaseType == type) || EntityTypes.Contains(type.BaseType));
            mapper.IsPersistentId((member, declared) => member.Name == "Id");
            mapper.IsManyToMany((member, declared) => GetManyToManyBackReference(member) != null);
            mapper.IsOneToOne((member, declared) => GetOneToOneReference(member) != null);
            mapper.IsOneToMany((member, declared) => GetElementEntity(member) != null && GetManyToManyBackReference(member) == null);
            mapper.IsPersistentProperty((member, declared) => member is PropertyInfo property && property.GetGetMethod() != null && property.GetSetMethod() != null);

            mapper.BeforeMapClass += (inspector, type, map) =>
            {
                map.Table(Quote(type.Name));
                map.Lazy(false);
                map.Id(id =>
                {
                    id.Column(Quote("Id"));
                    if (type.GetProperty("Id").PropertyType == typeof(Guid))
                    {
                        id.Generator(Generators.GuidComb);
                    }
                    else
                    {
                        id.Generator(Generators.HighLow, x => x.Params(new { max_lo = IdUpdater.MaxLo }));
                    }
                });
                if (EntityTypes.Any(x => x.BaseType == type))
                {
                    map.Discriminator(x => x.Column(Quote("Klasse")));
                    map.DiscriminatorValue(type.Name);
                }
            };
            mapper.BeforeMapSubclass += (inspector, type, map) =>
            {
                map.DiscriminatorValue(type.Name);
                map.Lazy(false);
            };
            mapper.BeforeMapProperty += (inspector, member, map) =>
            {
                var type = Nullable.GetUnderlyingType(member.LocalMember.GetPropertyOrFieldType()) ?? member.LocalMember.GetPropertyOrFieldType();
                map.Column(Quote(member.ToColumnName("_")));
                if (member.LocalMember.Name == member.GetContainerEntity(inspector).Name + "Id")
                {
                    // Ein zweiter Name des Schlüssels (z. B. EveDatenSendungId): liest die Spalte Id.
                    map.Column(Quote("Id"));
                    map.Insert(false);
                    map.Update(false);
                }
                if (type == typeof(string))
                {
                    if (LongTextParts.Any(x => member.LocalMember.Name.IndexOf(x, StringComparison.OrdinalIgnoreCase) >= 0) || member.LocalMember.Name.EndsWith("Response", StringComparison.Ordinal))
                    {
                        map.Type(NHibernateUtil.StringClob);
                    }
                    else
                    {
                        map.Length(MaxStringLength);
                    }
                }
                else if (type == typeof(byte[]))
                {
                    map.Type(NHibernateUtil.BinaryBlob);
                }
            };
            mapper.BeforeMapManyToOne += (inspector, member, map) =>
            {
                map.Column(Quote(member.ToColumnName("_") + "Id"));
                map.Lazy(LazyRelation.NoLazy);
            };
            mapper.BeforeMapOneToOne += (inspector, member, map) =>
            {
                map.PropertyReference(GetOneToOneReference(member.LocalMember));
                map.Cascade(Cascade.Remove);
                map.Lazy(LazyRelation.NoLazy);
            };
            mapper.BeforeMapManyToMany += (inspector, member, map) =>
                map.Column(Quote(member.LocalMember.GetPropertyOrFieldType().DetermineCollectionElementType().Name + "Id"));
            mapper.BeforeMapBag += (inspector, member, map) => MapCollection(inspector, member, map);
            mapper.BeforeMapSet += (inspector, member, map) => MapCollection(inspector, member, map);
            mapper.BeforeMapList += (inspector, member, map) => MapCollection(inspector, member, map);

            return mapper.CompileMappingFor(types);
        }

        /// <summary>
        /// Ein Firebird-Name in Anführungszeichen: Schlüsselwörter wie Key oder Value bleiben so nutzbar.
        /// </summary>
        internal static string Quote(string name)
        {
            return "`" + Name(name) + "`";
        }

        /// <summary>
        /// Ein Name, der in Firebird passt: zu lange Namen werden gekürzt und durch einen Hash eindeutig gehalten.
        /// </summary>
        internal static string Name(string name)
        {
            if (name.Length <= MaxNameLength)
            {
                return name;
            }

            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(name));
                return name.Substring(0, MaxNameLength - 9) + "_" + BitConverter.ToString(hash, 0, 4).Replace("-", string.Empty);
            }
        }

        private static void MapCollection(IModelInspector inspector, PropertyPath member, ICollectionPropertiesMapper map)
        {
            var owner = member.GetContainerEntity(inspector);
            var element = member.LocalMember.GetPropertyOrFieldType().DetermineCollectionElementType();
            map.Cascade(Cascade.All);
            map.Lazy(CollectionLazy.Lazy);
            if (GetManyToManyBackReference(member.LocalMember) != null)
            {
                // Beide Seiten sind Listen der anderen: eine Zwischentabelle, die Seite mit dem größeren Namen liest nur.
                map.Table(Quote(string.Concat(new[] { owner.Name, element.Name }.OrderBy(x => x, StringComparer.Ordinal))));
                map.Key(key => key.Column(Quote(owner.Name + "Id")));
                map.Inverse(string.CompareOrdinal(owner.Name, element.Name) > 0);
                return;
            }

            var backReference = element.GetProperties().FirstOrDefault(x => x.PropertyType.IsAssignableFrom(owner) && x.PropertyType != typeof(object));
            map.Key(key => key.Column(Quote((backReference?.Name ?? owner.Name) + "Id")));
            map.Inverse(backReference != null);
            if (!EntityTypes.Contains(element))
            {
                map.Table(Quote(owner.Name + member.LocalMember.Name));
            }
        }

        /// <summary>
        /// Die Entität, deren Liste <paramref name="member"/> ist, oder null.
        /// </summary>
        private static Type GetElementEntity(MemberInfo member)
        {
            var type = member.GetPropertyOrFieldType();
            if (type == typeof(string) || type == typeof(byte[]) || !typeof(System.Collections.IEnumerable).IsAssignableFrom(type))
            {
                return null;
            }

            var element = type.DetermineCollectionElementType();
            return element != null && EntityTypes.Contains(element) ? element : null;
        }

        /// <summary>
        /// Der Bezug zurück, wenn zwei Entitäten einander beziehen (EveMeldeDaten.DatenSendung, EveDatenSendung.MeldeDaten): nur die
        /// Seite mit dem kleineren Namen hat den Fremdschlüssel; <paramref name="member"/> auf der anderen liest ihn und löscht sein Gegenstück mit.
        /// </summary>
        private static PropertyInfo GetOneToOneReference(MemberInfo member)
        {
            var type = member.GetPropertyOrFieldType();
            return EntityTypes.Contains(type) && string.CompareOrdinal(member.DeclaringType.Name, type.Name) > 0
                ? type.GetProperties().FirstOrDefault(x => x.PropertyType == member.DeclaringType)
                : null;
        }

        /// <summary>
        /// Die Liste der Elemente, die ihrerseits den Besitzer der Liste <paramref name="member"/> enthält (viele zu viele).
        /// </summary>
        private static PropertyInfo GetManyToManyBackReference(MemberInfo member)
        {
            return GetElementEntity(member)?.GetProperties()
                .FirstOrDefault(x => GetElementEntity(x)?.IsAssignableFrom(member.DeclaringType) == true);
        }
    }
}
