/*
 * Deletes a result interpretation matrix together with the rows that hang off it. Remove first
 * runs Clear to empty the dependent tables and then deletes the matrix row itself; Clear issues a
 * fixed sequence of SubSonic delete queries through one provider, removing rows that point at
 * matrix records before the records themselves and collecting threshold value ids before the
 * clause columns that hold them are gone.
 */
using DataAccess.Entities;
using System;
using System.Linq;
using CommonLib;
using SubSonic.Linq.Structure;
using SubSonic.Query;
using SubSonic.Repository;

namespace DataAccess.Managers {
  public class ResultInterpretationMatrixManager {
    #region remove 

    public static void Remove(long idMatrix) {
      try {
        Clear(idMatrix);
        // Runs after Clear so no dependent rows remain; any failure in either step is rethrown
        // wrapped in UnknownException.
        ResultInterpretationMatrix.Delete(o => o.Id == idMatrix);
      }
      catch (Exception ex) { throw new UnknownException(ex); }
    }

    public static void Clear(long idMatrix) {
      var prov = new MethodicConstructorDB().Provider;

      // Clause and result values are found through a subquery on this matrix's MatrixRecord ids,
      // so they must be deleted before those records are.
      new Delete<MatrixClauseValue>(prov).Where(MatrixClauseValueTable.IdMatrixRecordColumn)
                                         .In(new Select(prov, MatrixRecordTable.IdColumn)
        .From<MatrixRecord>()
        .Where<MatrixRecord>(o => o.IdMatrix == idMatrix))
                                         .Execute();
      new Delete<MatrixResultValue>(prov).Where(MatrixResultValueTable.IdMatrixRecordColumn).In(new Select(prov, MatrixRecordTable.IdColumn)
        .From<MatrixRecord>()
        .Where<MatrixRecord>(o => o.IdMatrix == idMatrix))
                                         .Execute();
      new Delete<MatrixRecord>(prov).Where<MatrixRecord>(o => o.IdMatrix == idMatrix).Execute();

      // Threshold value ids are read into memory now, because after the clause columns are deleted
      // nothing left would lead back to them.
      var idNegativeThreasholdValues = new Select(prov, MatrixClauseColumnTable.IdPositiveThreasholdValueColumn)
        .From<MatrixClauseColumn>()
        .Where(MatrixClauseColumnTable.IdMatrixSourceColumn)
        .In(new Select(prov, MatrixSourceTable.IdColumn)
          .From<MatrixSource>()
          .Where<MatrixRecord>(o => o.IdMatrix == idMatrix))
        .ToList<MatrixClauseColumn>().Select(o => o.IdPositiveThreasholdValue).ToList();
      var idPositiveThreasholdValues = new Select(prov, MatrixClauseColumnTable.IdNegativeThreasholdValueColumn)
        .From<MatrixClauseColumn>()
        .Where(MatrixClauseColumnTable.IdMatrixSourceColumn)
        .In(new Select(prov, MatrixSourceTable.IdColumn)
          .From<MatrixSource>()
          .Where<MatrixRecord>(o => o.IdMatrix == idMatrix))
        .ToList<MatrixClauseColumn>().Select(o => o.IdNegativeThreasholdValue).ToList();

      new Delete<MatrixClauseColumn>(prov).Where(MatrixClauseColumnTable.IdMatrixSourceColumn)
        .In(new Select(prov, MatrixSourceTable.IdColumn)
          .From<MatrixSource>()
          .Where<MatrixRecord>(o => o.IdMatrix == idMatrix))
        .Execute();
      // The Count guards skip the delete when no ids were found, avoiding an IN with an empty
      // list.
      if (idNegativeThreasholdValues.Count > 0) new Delete<MatrixClauseColumnThreasholdValue>(prov)
        .Where(MatrixClauseColumnThreasholdValueTable.IdColumn).In(idNegativeThreasholdValues)
        .Execute();
      if (idPositiveThreasholdValues.Count > 0) new Delete<MatrixClauseColumnThreasholdValue>(prov)
        .Where(MatrixClauseColumnThreasholdValueTable.IdColumn).In(idPositiveThreasholdValues)
        .Execute();

      new Delete<MatrixResultColumn>(prov).Where<MatrixRecord>(o => o.IdMatrix == idMatrix).Execute();

      new Delete<MatrixSource>(prov).Where<MatrixRecord>(o => o.IdMatrix == idMatrix).Execute();
      new Delete<MatrixBiomaterial>(prov).Where<MatrixBiomaterial>(o => o.IdMatrix == idMatrix).Execute();
    }

    #endregion
  }
}
