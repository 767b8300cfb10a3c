using System;
using System.Reflection;

namespace Utilities.AssemblyUtils
{
    /// <summary>
    /// Объект, работающий во временном домене приложения: загруженные им сборки выгружаются вместе с доменом.
    /// </summary>
    public abstract class Loader : MarshalByRefObject
    {
        /// <summary> Загружает сборку из файла в домен, где работает этот объект </summary>
        protected Assembly LoadFrom(string path)
        {
            return Assembly.LoadFrom(path);
        }
    }

    /// <summary>
    /// Временный домен приложения для загрузки сборок (например, для проверки подключаемых dll),
    /// которые потом выгружаются вместе с ним. Домен создаётся при первом GetLoader после создания или Unload.
    /// </summary>
    public class AssemblyTemporaryLoader
    {
        private readonly string domainName;
        private AppDomain domain;

        public AssemblyTemporaryLoader(string domainName)
        {
            this.domainName = domainName;
        }

        /// <summary> Создаёт объект T во временном домене и возвращает его посредника </summary>
        public T GetLoader<T>() where T : Loader
        {
            if (domain == null)
            {
                AppDomainSetup setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory };
                domain = AppDomain.CreateDomain(domainName, null, setup);
            }
            return (T)domain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName, typeof(T).FullName);
        }

        /// <summary> Выгружает временный домен со всеми загруженными в него сборками </summary>
        public void Unload()
        {
            if (domain != null)
            {
                AppDomain.Unload(domain);
                domain = null;
            }
        }
    }
}
