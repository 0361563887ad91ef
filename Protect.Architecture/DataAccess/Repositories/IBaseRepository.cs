using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Protect.Architecture.DataAccess.Repositories;

/// <summary>
/// A base repository for interaction toward the internal database.
/// </summary>
/// <typeparam name="T">A generic type.</typeparam>
public interface IBaseRepository<T> : IDisposable
{
    /// <summary>
    /// Adds a single entity to the database, with an optional id that has to be unique for the entity.
    /// </summary>
    Task<T> CreateAsync(T data, object id = null);

    /// <summary>
    /// Adds a collection of entities into the database without returning the result.
    /// </summary>
    /// <returns>A Task.</returns>
    Task CreateAsync(IEnumerable<T> entities);

    /// <summary>
    /// Gets all entities for the model or an empty collection if no data was found.
    /// </summary>
    /// <returns>A collection of the type T.</returns>
    Task<IEnumerable<T>> AllAsync();

    /// <summary>
    /// Finds an entity by the supplied id.
    /// </summary>
    Task<T> FindByIdAsync(object id);

    /// <summary>
    /// Updates an existing entity in the database and if none was found it will create a new one.
    /// </summary>
    Task<bool> UpsertAsync(T entity, object id = null);

    /// <summary>
    /// The result reports whether a delete succeeded, rather than throwing when nothing matched.
    /// </summary>
    Task<bool> DeleteAsync(object id);

    /// <summary>
    /// Removes every entity of type T. It takes no filter.
    /// </summary>
    Task DeleteCollection();
}
