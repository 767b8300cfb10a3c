/*
 * Basic record: a SubSonic active record identified by a long Id.
 */
using SubSonic.Schema;

namespace DataAccess.Entities {
  public interface IBasicRecord:IActiveRecord {
    long Id { get; set; }
  }
}
