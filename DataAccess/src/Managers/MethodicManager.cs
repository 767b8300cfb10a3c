/*
 * Deletes a methodic together with the rows that depend on it, using SubSonic queries on one
 * shared provider. Remove calls ClearMethodic and then deletes the methodic row. ClearMethodic
 * works from the deepest dependents outward, often deleting children through an IN subquery over
 * parent ids before it deletes the parents. Matrix-related data is handled only when the methodic
 * owns interpretation matrices, while tests are removed in either case. Both methods wrap any
 * exception in UnknownException, so a failure inside ClearMethodic reaches Remove's caller wrapped
 * twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataAccess.Entities;
using SubSonic.DataProviders;
using Utilities;
using SubSonic.Repository;
using CommonLib;

namespace DataAccess.Managers
{
    public class MethodicManager
    {
        /// <summary>
        /// Created once when the class is first used, and shared by every query built here.
        /// </summary>
        static IDataProvider provider = new MethodicConstructorDB().Provider;

        /// <summary>
        /// Dependents are cleared first so that the methodic row is deleted last. A failure is
        /// wrapped and rethrown, and the methodic deletion is skipped if clearing fails.
        /// </summary>
        public static void Remove(Methodic methodic)
        {
            try
            {
                ClearMethodic(methodic);
                methodic.Delete();
            }

            catch (Exception e)
            {
                throw new CommonLib.UnknownException(e); 
            }
        }

        /// <summary>
        /// Removes every record that depends on the methodic, always deleting children before the
        /// rows they point to. Errors are wrapped and rethrown; deletions made before a
        /// failure stay in place.
        /// </summary>
        public static void ClearMethodic(Methodic methodic)
        {
            // These ids are gathered up front because the rows that hold them are deleted before
            // the rows they refer to.
            List<long> matrixList;
            List<long?> clauseColumnPositiveThreasholdValuesList;
            List<long?> clauseColumnNegativeThreasholdValuesList;

            try
            {
                // Serie values go first, selected through the ids of the methodic's reagent
                // series. Once those series are gone, this subquery would match nothing.
                new SubSonic.Query.Delete<SerieValue>(provider).Where(SerieValueTable.IdSerieColumn).In
                    (
                        new SubSonic.Query.Select(provider, ReagentSerieTable.IdColumn)
                        .From<ReagentSerie>()
                        .Where<ReagentSerie>(o => o.IdMethodic == methodic.Id)
                    ).Execute();

                ReagentSerie.Delete(o => o.IdMethodic == methodic.Id);

                // Only the Id column is selected. The rows are loaded as
                // ResultInterpretationMatrix objects and projected to ids, so a methodic owning
                // matrices 3 and 7 gives matrixList [3, 7].
                matrixList =
                (
                    new SubSonic.Query.Select(provider, ResultInterpretationMatrixTable.IdColumn)
                    .From<ResultInterpretationMatrix>()
                    .Where<ResultInterpretationMatrix>(o => o.IdMethodic == methodic.Id)
                    .ToList<ResultInterpretationMatrix>()
                )
                .Select(o => o.Id)
                .ToList<long>();

                // With no matrices the branch below is skipped, and only tests and their available
                // values are removed.
                if (matrixList.Count > 0)
                {
                    // Clause and result values are reached through the records of the listed
                    // matrices, so both must be deleted while the MatrixRecord rows still exist.
                    new SubSonic.Query.Delete<MatrixClauseValue>(provider).Where(MatrixClauseValueTable.IdMatrixRecordColumn).In
                    (
                        new SubSonic.Query.Select(provider, MatrixRecordTable.IdColumn)
                        .From<MatrixRecord>()
                        .Where(MatrixRecordTable.IdMatrixColumn).In(matrixList)
                    ).Execute();

                    new SubSonic.Query.Delete<MatrixResultValue>(provider).Where(MatrixResultValueTable.IdMatrixRecordColumn).In
                    (
                        new SubSonic.Query.Select(provider, MatrixRecordTable.IdColumn)
                        .From<MatrixRecord>()
                        .Where(MatrixRecordTable.IdMatrixColumn).In(matrixList)
                    ).Execute();

                    new SubSonic.Query.Delete<MatrixRecord>(provider).Where(MatrixRecordTable.IdMatrixColumn).In(matrixList).Execute();

                    // Threshold value ids are read from the clause columns of the matrices'
                    // sources before those columns are deleted. The columns carry these ids, and
                    // the subquery would find nothing afterwards.
                    clauseColumnPositiveThreasholdValuesList =
                    (
                         new SubSonic.Query.Select(provider, MatrixClauseColumnTable.IdPositiveThreasholdValueColumn)
                         .From<MatrixClauseColumn>()
                         .Where(MatrixClauseColumnTable.IdMatrixSourceColumn).In
                         (
                            new SubSonic.Query.Select(provider, MatrixSourceTable.IdColumn)
                            .From<MatrixSource>()
                            .Where(MatrixSourceTable.IdMatrixColumn).In(matrixList)
                         )
                         .ToList<MatrixClauseColumn>()
                    )
                    .Select(o => o.IdPositiveThreasholdValue)
                    .ToList<long?>();

                    clauseColumnNegativeThreasholdValuesList =
                    (
                         new SubSonic.Query.Select(provider, MatrixClauseColumnTable.IdNegativeThreasholdValueColumn)
                         .From<MatrixClauseColumn>()
                         .Where(MatrixClauseColumnTable.IdMatrixSourceColumn).In
                         (
                            new SubSonic.Query.Select(provider, MatrixSourceTable.IdColumn)
                            .From<MatrixSource>()
                            .Where(MatrixSourceTable.IdMatrixColumn).In(matrixList)
                         )
                         .ToList<MatrixClauseColumn>()
                     )
                    .Select(o => o.IdNegativeThreasholdValue)
                    .ToList<long?>();

                    // Clause columns are deleted before the threshold values they point to,
                    // keeping the child-before-parent order.
                    new SubSonic.Query.Delete<MatrixClauseColumn>(provider).Where(MatrixClauseColumnTable.IdMatrixSourceColumn).In
                    (
                        new SubSonic.Query.Select(provider, MatrixSourceTable.IdColumn)
                        .From<MatrixSource>()
                        .Where(MatrixSourceTable.IdMatrixColumn).In(matrixList)
                    ).Execute();

                    // The guards skip the delete when no clause columns were found. The lists hold
                    // nullable ids, so a column without a threshold contributes a null.
                    if (clauseColumnPositiveThreasholdValuesList.Count > 0)
                    {
                        new SubSonic.Query.Delete<MatrixClauseColumnThreasholdValue>(provider)
                            .Where(MatrixClauseColumnThreasholdValueTable.IdColumn).In
                                (clauseColumnPositiveThreasholdValuesList).Execute();
                    }

                    if (clauseColumnNegativeThreasholdValuesList.Count > 0)
                    {
                        new SubSonic.Query.Delete<MatrixClauseColumnThreasholdValue>(provider)
                            .Where(MatrixClauseColumnThreasholdValueTable.IdColumn).In
                                (clauseColumnNegativeThreasholdValuesList).Execute();
                    }

                    // Result columns, biomaterials and sources hang directly off the matrix ids.
                    // Sources are removed only after the clause columns that were found through
                    // them.
                    new SubSonic.Query.Delete<MatrixResultColumn>(provider).Where(MatrixResultColumnTable.IdMatrixColumn).In
                        (matrixList).Execute();

                    new SubSonic.Query.Delete<MatrixBiomaterial>(provider).Where(MatrixBiomaterialTable.IdMatrixColumn).In
                        (matrixList).Execute();

                    new SubSonic.Query.Delete<MatrixSource>(provider).Where(MatrixSourceTable.IdMatrixColumn)
                        .In(matrixList).Execute();

                    // Test available values are selected through the methodic's test ids, so they
                    // go before the Test rows. Matrices are deleted last in this branch.
                    new SubSonic.Query.Delete<TestAvailableValue>(provider).Where(TestAvailableValueTable.IdTestColumn).In
                    (
                        new SubSonic.Query.Select(provider, TestTable.IdColumn)
                        .From<Test>()
                        .Where<Test>(o => o.IdMethodic == methodic.Id)
                    ).Execute();

                    Test.Delete(o => o.IdMethodic == methodic.Id);
                    ResultInterpretationMatrix.Delete(o => o.IdMethodic == methodic.Id);
                }

                else
                {
                    // Same test cleanup as in the matrix branch.
                    new SubSonic.Query.Delete<TestAvailableValue>(provider).Where(TestAvailableValueTable.IdTestColumn).In
                    (
                        new SubSonic.Query.Select(provider, TestTable.IdColumn)
                        .From<Test>()
                        .Where<Test>(o => o.IdMethodic == methodic.Id)
                    ).Execute();

                    Test.Delete(o => o.IdMethodic == methodic.Id);
                }

                // From here on every methodic is handled alike. Rows keyed directly by IdMethodic
                // are deleted, and where a table hangs off another one, its rows are deleted first
                // through a subquery over the parent ids.
                ConfigurableParameter.Delete(o => o.IdMethodic == methodic.Id);
                MethodicBiomaterial.Delete(o => o.IdMethodic == methodic.Id);
                FilterFunctionParameterValue.Delete(o => o.IdMethodic == methodic.Id);

                // Function parameters are found through the methodic's calculation functions, so
                // they must go before those functions.
                new SubSonic.Query.Delete<ResultFunctionParameter>(provider)
                .Where(ResultFunctionParameterTable.IdResultCalculationFunctionColumn).In
                (
                    new SubSonic.Query.Select(provider, ResultCalculationFunctionTable.IdColumn)
                    .From<ResultCalculationFunction>()
                    .Where<ResultCalculationFunction>(o => o.IdMethodic == methodic.Id)
                ).Execute();

                ResultCalculationFunction.Delete(o => o.IdMethodic == methodic.Id);
                Reagent.Delete(o => o.IdMethodic == methodic.Id);

                // Channels are found through the methodic's reaction mixes, the same order
                // ReactionMixManager.Remove uses for a single mix.
                new SubSonic.Query.Delete<Channel>(provider).Where(ChannelTable.IdReactionMixColumn).In
                (
                    new SubSonic.Query.Select(provider, ReactionMixTable.IdColumn)
                    .From<ReactionMix>()
                    .Where<ReactionMix>(o => o.IdMethodic == methodic.Id)
                ).Execute();

                ReactionMix.Delete(o => o.IdMethodic == methodic.Id);
                ChannelSetting.Delete(o => o.IdMethodic == methodic.Id);

                // Graph components go before their graphs, which are the last rows removed. The
                // methodic row itself is left to the caller, as Remove does.
                new SubSonic.Query.Delete<GraphComponent>(provider).Where(GraphComponentTable.IdGraphColumn).In
                (
                    new SubSonic.Query.Select(provider, GraphTable.IdColumn)
                    .From<Graph>()
                    .Where<Graph>(o => o.IdMethodic == methodic.Id)
                ).Execute();

                Graph.Delete(o => o.IdMethodic == methodic.Id);
            }

            catch (Exception e)
            {
                throw new CommonLib.UnknownException(e);
            }
        }
    }
}
