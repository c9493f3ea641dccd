using System.Data.SqlClient;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.DataAccess
{
    /// <summary>
    /// Преобразователь данных доменного класса сущности в класс базы данных.
    /// </summary>
    /// <typeparam name="TEntity">Тип доменного класса сущности.</typeparam>
    /// <typeparam name="TRepository">Тип соответствующего класса базы данных.</typeparam>
    public interface IEntityDataRepositoryMapper<TEntity, TRepository>
        where TEntity : class, IEntityObject
        where TRepository : class
    {
        /// <summary>
        /// Преобразует объект класса <typeparamref name="TEntity">доменного
        /// класса сущности</typeparamref> в объект класса <typeparamref name="TRepository">класса
        /// базы данных.</typeparamref>
        /// </summary>
        /// <param name="entity">Объект доменного класса сущности.</param>
        /// <param name="repositoryEntity">Объект класса базы данных.</param>
        void ToRepositoryEntity(TEntity entity, TRepository repositoryEntity);

        /// <summary>
        /// Преобразует объект класса <typeparamref name="TRepository">класса
        /// базы данных</typeparamref> в объект класса <typeparamref name="TEntity">доменного
        /// класса сущности</typeparamref>.
        /// </summary>
        /// <param name="repositoryEntity">Объект класса базы данных.</param>
        /// <param name="entity">Объект доменного класса сущности.</param>
        void FromRepositoryEntity(TRepository repositoryEntity, TEntity entity);

        /// <summary>
        /// Создает объект класса <typeparamref name="TEntity">доменного класса сущности</typeparamref>,
        /// который соответствует классу <typeparamref name="TRepository">класса базы данных</typeparamref>.
        /// </summary>
        /// <returns>Объект доменного класса сущности.</returns>
        TEntity CreateEntity();

        /// <summary>
        /// Создает объект класса <typeparamref name="TRepository">класса базы данных</typeparamref>,
        /// который соответствует классу <typeparamref name="TEntity">доменного класса сущности</typeparamref>.
        /// </summary>
        /// <returns>Объект класса базы данных.</returns>
        TRepository CreateRepositoryEntity();

        /// <summary>
        /// Устанавливает идентификатор сущности согласно объекту класса базы данных
        /// и доменному классу сущности <typeparamref name="TEntity"/>.
        /// </summary>
        /// <param name="repositoryEntity">Объект класса базы данных.</param>
        /// <param name="entity">Объект доменного класса сущности.</param>
        void SetIdentityField(TRepository repositoryEntity, TEntity entity);
    }
}
