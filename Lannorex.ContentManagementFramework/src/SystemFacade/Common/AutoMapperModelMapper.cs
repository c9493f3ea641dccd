using System.Runtime.InteropServices;
using AutoMapper;

namespace Lannorex.ContentManagementFramework.SystemFacade.Common
{
    /// <summary>
    /// AutoMapper обертка над IModelMapper
    /// </summary>
    [ComVisible(false)]
    public class AutoMapperModelMapper : IModelMapper
    {
        /// <summary>
        /// Маппит указанный источник в назначение.
        /// </summary>
        /// <typeparam name="TSource">Тип источника.</typeparam>
        /// <typeparam name="TDestination">Тип назначения.</typeparam>
        /// <param name="source">Источник.</param>
        /// <param name="destination">Назначение, в которое нужно проассоциировать поля.</param>
        [ComVisible(false)]
        public void Map<TSource, TDestination>(TSource source, TDestination destination)
        {
            // Uses the static Mapper, so the TSource-to-TDestination map must be registered in the
            // static configuration first. Otherwise AutoMapper throws.
            Mapper.Map(source, destination);
        }

        /// <summary>
        /// Создает новый объект указанного типа назначения и маппит в него источник.
        /// </summary>
        /// <typeparam name="TSource">Тип источника.</typeparam>
        /// <typeparam name="TDestination">Тип назначения.</typeparam>
        /// <param name="source">Источник.</param>
        /// <returns>Созданный объект назначения.</returns>
        [ComVisible(false)]
        public TDestination Map<TSource, TDestination>(TSource source)
        {
            // Same static configuration applies. AutoMapper creates the destination object.
            return Mapper.Map<TSource, TDestination>(source);
        }
    }
}
