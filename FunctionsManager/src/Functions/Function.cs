using System;

namespace FunctionsManager.Functions
{
    /// <summary> Функция программы, которую можно вызвать из меню </summary>
    public abstract class Function
    {
        /// <summary> Системное имя: по нему пункты меню находят функцию </summary>
        public string SystemName { get; set; }

        /// <summary> Отображаемое наименование </summary>
        public string Name { get; set; }

        /// <summary> Картинка 16x16 </summary>
        public Uri PathToSmallPic { get; set; }

        /// <summary> Картинка 32x32 </summary>
        public Uri PathToLargePic { get; set; }
    }
}
