using System;
using System.IO;

namespace Shared.Helpers
{
    public static class CacheHelper
    {
        /// <summary>
        /// Сохраняет текст в файл с этим именем в папке приложения.
        /// </summary>
        public static void AddOrUpdate(string filename, string text)
        {
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            File.WriteAllText(Path.Combine(folder, filename), text);
        }
    }
}
