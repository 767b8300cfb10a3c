/*
 * Entity that may reference a resource through a nullable long id.
 */
using System;

namespace DataAccess.Entities {
  public interface IResourcedEntity {
    Nullable<long> IdResource { get;set;}
  }
}
