/*
 * Names a module type by class name and resolves it through the module type list on the first get,
 * then caches it; as a struct, each copy keeps its own cache.
 */
namespace Planetbase
{
    public struct ModuleTypeRef
    {
        public void set<T>()
        {
            mName = typeof(T).Name;
        }

        public ModuleType get()
        {
            if (mModuleType == null && mName != null)
            {
                mModuleType = TypeList<ModuleType, ModuleTypeList>.find(mName);
            }

            return mModuleType;
        }

        private string     mName;
        private ModuleType mModuleType;
    }
}
