/*
 * Adds a settable name to the basic record with a long id.
 */
namespace DataAccess.Entities {
  public interface IBasicNamedRecord:IBasicRecord {
    string Name { get; set; }
  }
}
