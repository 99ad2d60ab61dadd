/*
 * Met when any storage module has size index 4, the mExtraSize value that ModuleTypeStorage sets,
 * and a resource storage value of at least 0.9.
 */
using System.Collections.Generic;

namespace Planetbase
{
    public class AchievementHoarder : Achievement
    {
        public override bool check()
        {
            List<Module> storageList = Module.getCategoryModules(Module.Category.Storage);
            if(storageList != null)
            {
                // i caches the list count and j walks the list; the first module that matches
                // returns true.
                for(int i = storageList.Count, j = 0; j < i; ++j)
                {
                    Module module = storageList[j];
                    if(module.getSizeIndex() == 4 && module.getResourceStorage() >= 0.9f)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
