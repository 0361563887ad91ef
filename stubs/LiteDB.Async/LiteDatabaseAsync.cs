// Replacement for the unserved LiteDB.Async package: async wrappers over LiteDB's LiteDatabase, called members only.
namespace LiteDB.Async;

public interface ILiteDatabaseAsync : IDisposable
{
    ILiteCollectionAsync<T> GetCollection<T>();
}

public interface ILiteCollectionAsync<T>
{
    Task InsertAsync(BsonValue id, T entity);
    Task<int> InsertBulkAsync(IEnumerable<T> entities);
    Task<T> FindByIdAsync(BsonValue id);
    Task<IEnumerable<T>> FindAllAsync();
    Task<bool> UpsertAsync(BsonValue id, T entity);
    Task<bool> DeleteAsync(BsonValue id);
    Task<int> DeleteAllAsync();
}

public class LiteDatabaseAsync : ILiteDatabaseAsync
{
    private readonly LiteDatabase database;

    public LiteDatabaseAsync(string connectionString)
    {
        database = new LiteDatabase(connectionString);
    }

    public ILiteCollectionAsync<T> GetCollection<T>()
    {
        return new LiteCollectionAsync<T>(database.GetCollection<T>());
    }

    public void Dispose()
    {
        database.Dispose();
    }
}

public class LiteCollectionAsync<T> : ILiteCollectionAsync<T>
{
    private readonly ILiteCollection<T> collection;

    public LiteCollectionAsync(ILiteCollection<T> collection)
    {
        this.collection = collection;
    }

    public Task InsertAsync(BsonValue id, T entity) => Task.Run(() => collection.Insert(id, entity));

    public Task<int> InsertBulkAsync(IEnumerable<T> entities) => Task.Run(() => collection.InsertBulk(entities));

    public Task<T> FindByIdAsync(BsonValue id) => Task.Run(() => collection.FindById(id));

    public Task<IEnumerable<T>> FindAllAsync() => Task.Run(() => (IEnumerable<T>)collection.FindAll().ToList());

    public Task<bool> UpsertAsync(BsonValue id, T entity) => Task.Run(() => collection.Upsert(id, entity));

    public Task<bool> DeleteAsync(BsonValue id) => Task.Run(() => collection.Delete(id));

    public Task<int> DeleteAllAsync() => Task.Run(() => collection.DeleteAll());
}
