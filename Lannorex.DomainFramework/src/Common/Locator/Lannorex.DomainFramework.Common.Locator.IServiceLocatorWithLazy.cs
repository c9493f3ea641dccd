using System;

namespace Lannorex.DomainFramework.Common.Locator
{
    /// <summary>
    /// Локатор с отложенной инициализацией: действие для типа выполняется один раз
    /// при первом запросе этого типа.
    /// </summary>
    public interface IServiceLocatorWithLazy : IServiceLocatorEx
    {
        void DefineInitAction<T>(LazyInitLocatorAction action);

        void DefineInitAction(Type type, LazyInitLocatorAction action);
    }
}
