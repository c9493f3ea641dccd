/*
 * Answers each mapping question by asking its configurators in list order and taking the first
 * non-null answer. Add puts a configurator at the front and AddDefault puts it at the end, so
 * after AddDefault(D), Add(A), Add(B) the order is B, A, D.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
    /// <summary>
    /// Цепочка конфигураторов: ответ дает последний добавленный конфигуратор, вернувший
    /// не null; конфигураторы по умолчанию опрашиваются последними.
    /// </summary>
    public class DefaultEntityMappingConfiguratorWithChain : IEntityMappingConfiguratorChain
    {
        private readonly List<IEntityMappingConfigurator> _configurators = new List<IEntityMappingConfigurator>();

        public void Add(IEntityMappingConfigurator configurator)
        {
            _configurators.Insert(0, configurator);
        }

        public void AddDefault(IEntityMappingConfigurator configurator)
        {
            _configurators.Add(configurator);
        }

        public string GetEntityTableName(Type type)
        {
            return Ask(p => p.GetEntityTableName(type));
        }

        public string GetEntityColumnAlias(Type type, string column)
        {
            return Ask(p => p.GetEntityColumnAlias(type, column));
        }

        public IEnumerable<string> GetIgnoredColumns(Type type)
        {
            // If no configurator gives a list, an empty one is returned instead of null.
            return Ask(p => p.GetIgnoredColumns(type)) ?? new string[0];
        }

        public string GetRelatedPropertyColumnName(Type type, string property)
        {
            return Ask(p => p.GetRelatedPropertyColumnName(type, property));
        }

        private T Ask<T>(Func<IEntityMappingConfigurator, T> question) where T : class
        {
            // FirstOrDefault stops the lazy Select at the first non-null answer, so later
            // configurators are not asked. If none answers, the result is null.
            return _configurators.Select(question).FirstOrDefault(p => p != null);
        }
    }
}
