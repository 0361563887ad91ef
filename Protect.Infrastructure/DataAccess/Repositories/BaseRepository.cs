/*
 * Generic LiteDB-backed store for one entity type, working on the collection LiteDB names after T.
 * Create, find, upsert and delete take the id as object and accept only Guid, string or int,
 * converting it to a BsonValue before calling the async collection. Create and upsert also accept
 * no id and then generate a new Guid. The repository owns the database handle it is given and
 * disposes it on Dispose or finalization, so once one repository is disposed, any other repository
 * given the same handle is left with a disposed database.
 */
using System;
using LiteDB.Async;
using Protect.Architecture.DataAccess.Repositories;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Protect.Infrastructure.DataAccess.Repositories
{
    public abstract class BaseRepository<T> : IBaseRepository<T>, IDisposable
    {
        private readonly ILiteDatabaseAsync db;
        private readonly ILiteCollectionAsync<T> collection;

        protected BaseRepository(ILiteDatabaseAsync db)
        {
            this.db = db;
            // GetCollection without a name resolves the collection from the type T.
            this.collection = db.GetCollection<T>();
        }

        /// <summary>
        /// Inserts under an explicit key and then reads the document back by that key, so the
        /// returned entity is the stored copy. For example, id 7 inserts under BsonValue 7 and
        /// returns FindByIdAsync(7); a duplicate key makes the insert throw.
        /// </summary>
        public virtual async Task<T> CreateAsync(T entity, object id = null)
        {
            if (id is Guid)
            {
                var objectId = (Guid)id;
                var bson = new LiteDB.BsonValue(objectId);
                await collection.InsertAsync(bson, entity);
                return await collection.FindByIdAsync(bson.AsGuid);
            }

            if (id is string stringId)
            {
                var bson = new LiteDB.BsonValue(stringId);
                await collection.InsertAsync(bson, entity);
                return await collection.FindByIdAsync(bson.AsString);
            }

            // Only a boxed int matches; a long or short id falls through to the ArgumentException
            // below.
            if (id is int)
            {
                var bson = new LiteDB.BsonValue((int)id);
                await collection.InsertAsync(bson, entity);
                return await collection.FindByIdAsync(bson.AsInt32);
            }

            // With no id, a fresh Guid key is generated, so every call inserts a new document.
            if (id == null)
            {
                var bson = new LiteDB.BsonValue(Guid.NewGuid());
                await collection.InsertAsync(bson, entity);
                return await collection.FindByIdAsync(bson.AsGuid);
            }

            throw new ArgumentException($"id type not supported: {id.GetType()}");
        }

        /// <summary>
        /// Bulk insert uses whatever ids the entities carry, with no per-item key handling.
        /// </summary>
        public virtual async Task CreateAsync(IEnumerable<T> entities)
        {
            await collection.InsertBulkAsync(entities);
        }

        public virtual async Task<IEnumerable<T>> AllAsync()
        {
            return await collection.FindAllAsync();
        }

        /// <summary>
        /// Looks up by Guid, string or int; a missing key yields default, and a null id reaches the
        /// final line and fails there.
        /// </summary>
        public virtual async Task<T> FindByIdAsync(object id)
        {
            if (id is Guid)
            {
                return await collection.FindByIdAsync((Guid)id);
            }

            if (id is string)
            {
                return await collection.FindByIdAsync((string)id);
            }

            if (id is int)
            {
                return await collection.FindByIdAsync((int)id);
            }

            throw new ArgumentException($"id type not supported: {id.GetType()}");
        }

        /// <summary>
        /// LiteDB returns true when the document was inserted and false when an existing one was
        /// replaced. With a null id a new Guid is used, so the call always inserts and returns
        /// true.
        /// </summary>
        public virtual async Task<bool> UpsertAsync(T entity, object id = null)
        {
            if (id is Guid)
            {
                var objectId = (Guid)id;
                var bson = new LiteDB.BsonValue(objectId);
                return await collection.UpsertAsync(bson, entity);
            }

            if (id is string)
            {
                var objectId = (string)id;
                var bson = new LiteDB.BsonValue(objectId);
                return await collection.UpsertAsync(bson, entity);
            }

            if (id is int)
            {
                var objectId = (int)id;
                var bson = new LiteDB.BsonValue(objectId);
                return await collection.UpsertAsync(bson, entity);
            }

            if (id == null)
            {
                var bson = new LiteDB.BsonValue(Guid.NewGuid());
                return await collection.UpsertAsync(bson, entity);
            }

            throw new ArgumentException($"id type not supported: {id.GetType()}");
        }

        /// <summary>
        /// Returns false when no document has the key; unlike create and upsert, there is no
        /// null-id branch.
        /// </summary>
        public virtual async Task<bool> DeleteAsync(object id)
        {
            if(id is Guid)
            {
                var objectId = (Guid)id;
                return await collection.DeleteAsync(objectId);
            }

            if (id is string)
            {
                return await collection.DeleteAsync((string)id);
            }

            if (id is int)
            {
                var objectId = (int)id;
                return await collection.DeleteAsync(objectId);
            }

            throw new ArgumentException($"id type not supported: {id.GetType()}");
        }

        /// <summary>
        /// Removes every document but leaves the collection itself in place.
        /// </summary>
        public virtual async Task DeleteCollection()
        {
            await collection.DeleteAllAsync();
        }

        private void ReleaseUnmanagedResources()
        {
            // Disposes the shared database handle, not just this repository's collection.
            db.Dispose();
        }

        public void Dispose()
        {
            ReleaseUnmanagedResources();
            // Suppressing finalization stops the finalizer from disposing the handle a second time
            // after Dispose.
            GC.SuppressFinalize(this);
        }

        ~BaseRepository()
        {
            ReleaseUnmanagedResources();
        }

    }
}
