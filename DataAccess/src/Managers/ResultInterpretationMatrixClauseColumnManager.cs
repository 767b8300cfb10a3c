using System;
using System.Linq.Expressions;
using CommonLib;
using DataAccess.Entities;

namespace DataAccess.Managers
{
    /// <summary>
    /// Deletes a matrix column and the two threshold-value rows it references.
    /// </summary>
    class ResultInterpretationMatrixClauseColumnManager
    {
        /// <summary>
        /// Позволяет удалить информационный блок (матрицы интерпретации результатов)
        /// </summary>
        public static void Remove(long idResultInterpretationMatrixClauseColumn)
        {
            try
            {
                //По идентификатору получаем дополнительную информацию об удаляемом компоненте
                var matrixClauseColumn = MatrixClauseColumn.SingleOrDefault(
                    o => o.Id == idResultInterpretationMatrixClauseColumn);

                // The threshold ids are read before the column row is deleted, because after the
                // delete they can no longer be looked up.
                long? idNegativeThreasholdValue = null;
                long? idPositiveThreasholdValue = null;
                //сохраняем в информции на случай, если потребуется удалить информацию в связанных столбцах
                if (matrixClauseColumn != default(MatrixClauseColumn))
                {
                    idNegativeThreasholdValue = matrixClauseColumn.IdNegativeThreasholdValue;
                    idPositiveThreasholdValue = matrixClauseColumn.IdPositiveThreasholdValue;
                }
                //удаляем столбец матрицы
                MatrixClauseColumn
                    .Delete(o => o.Id == idResultInterpretationMatrixClauseColumn);
                // Удаляем связанные с матрицей значения пороговых значений
                if (idNegativeThreasholdValue != null)
                    MatrixClauseColumnThreasholdValue
                        .Delete(o => o.Id == idNegativeThreasholdValue.Value);
                // Each threshold is deleted only if the column existed and held that id; an
                // unknown column id just deletes nothing.
                if (idPositiveThreasholdValue != null)
                    MatrixClauseColumnThreasholdValue
                        .Delete(o => o.Id == idPositiveThreasholdValue.Value);
            }
                // Выдаем сообщение об ошибке
            catch (Exception ex)
            {
                // The exception is wrapped and thrown, so a partial delete is reported to the
                // caller.
                throw new UnknownException(ex);
            }
        }

    }
}
