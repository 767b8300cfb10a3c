using System;
using DataAccess.Entities;
using DataAccess.Managers;
using CommonLib;

namespace DataAccess.Managers
{
    public class ResultInterpretationMatrixRecordManager
    {
        /// <summary>
        /// Child result and clause values are cleared before the record itself is deleted. The
        /// exception is wrapped and rethrown, so the caller is told of a failure.
        /// </summary>
        public static void Remove(long idResultInterpretationMatrixRecord)
        {
            try
            {
                Clear(idResultInterpretationMatrixRecord);
                MatrixRecord.Delete(o => o.Id == idResultInterpretationMatrixRecord);
            }

            catch (Exception e)
            {
                throw new CommonLib.UnknownException(e);
            }
        }

        /// <summary>
        /// Deletes only the record's values and leaves the record in place, so it can be reused
        /// without deleting it.
        /// </summary>
        public static void Clear(long idResultInterpretationMatrixRecord)
        {
            MatrixResultValue.Delete(o => o.IdMatrixRecord == idResultInterpretationMatrixRecord);
            MatrixClauseValue.Delete(o => o.IdMatrixRecord == idResultInterpretationMatrixRecord);
        }
    }
}
