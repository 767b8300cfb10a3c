using System;
using System.Linq.Expressions;
using CommonLib;
using DataAccess.Entities;

namespace DataAccess.Managers
{
    /// <summary>
    /// Класс, предоставляющий функции работы с графами
    /// </summary>
    public class GraphManager
    {
        /// <summary>
        /// Позволяет удалить Граф
        /// </summary>
        public static void Remove(long idGraph)
        {
            // Components are removed first so none remain referencing the deleted graph.
            try
            {
                //удаляем компоненты графа
                Clear(idGraph);

                Graph.
                    Delete(o => o.Id == idGraph);
            }
                // Выдаем сообщение об ошибке
            catch (Exception ex)
            {
                // The exception is thrown so that the caller sees the failure.
                throw new UnknownException(ex);
            }
        }

        /// <summary>
        /// Удаляет компоненты графа
        /// </summary>
        /// <param name="idGraph">Идентификатор графа</param>
        public static void Clear(long idGraph)
        {
            //удаляем компоненты графа
            GraphComponent.
                Delete(o => o.IdGraph == idGraph);
        }

    }
}
