using System;
using System.Linq.Expressions;
using CommonLib;
using DataAccess.Entities;

namespace DataAccess.Managers
{
    /// <summary>
    /// Класс, предоставляющий функции работы с заданиями
    /// </summary>
    public class TestManager
    {
        /// <summary>
        /// Позволяет удалить Задание
        /// </summary>
        public static void Remove(long idTest)
        {
            // Available values are deleted before the test itself, so no value rows are left
            // pointing at a removed test.
            try
            {
                //очищаем область допустимых значений
                Clear(idTest);

                //Удаляем само задание
                Test
                    .Delete(o => o.Id == idTest);
            }
                // Выдаем сообщение об ошибке
            catch (Exception ex)
            {
                // The failure is wrapped and rethrown so callers learn that the delete failed.
                throw new UnknownException(ex);
            }
        }

        /// <summary>
        /// Удаляет допустимые значения задания
        /// </summary>
        /// <param name="idTest">Идентификатор задания</param>
        public static void Clear(long idTest)
        {
            //очищаем область допустимых значений
            TestAvailableValue.
                Delete(o => o.IdTest == idTest);
        }
    }
}
