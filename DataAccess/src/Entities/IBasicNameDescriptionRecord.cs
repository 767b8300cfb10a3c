/*
 * Adds a settable text description on top of a named record.
 */
namespace DataAccess.Entities {
  public interface IBasicNameDescriptionRecord: IBasicNamedRecord {
    string Description { get; set; }
  }
}
