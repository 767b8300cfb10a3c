/*
 * Add, update and save operations that each take a username.
 */
namespace DataAccess.Entities {
  public interface ILogRecord {
    void Add(string username);
    void Update(string username);
    void Save(string username);
  }
}
