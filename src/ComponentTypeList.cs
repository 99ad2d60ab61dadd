/*
 * Builds the registry of component kinds by adding one instance of each subclass through the
 * inherited add method, in the order listed. It first destroys any existing ComponentTypes object,
 * which holds the hidden model templates that createModel caches, so templates from an earlier
 * list are discarded.
 */
using UnityEngine;

namespace Planetbase {
  public class ComponentTypeList : TypeList<ComponentType, ComponentTypeList> {
    public ComponentTypeList() {
      GameObject parent = GameObject.Find("ComponentTypes");
      if (parent != null) {
        UnityEngine.Object.Destroy(parent);
      }

      // Subclass constructors such as TelescopeConsole's call initStrings, so localized strings
      // must be loadable when this runs.
      add(new MaizePad());
      add(new WheatPad());
      add(new RicePad());
      add(new PeaPad());
      add(new PotatoPad());
      add(new OnionPad());
      add(new LettucePad());
      add(new TomatoPad());
      add(new MushroomPad());
      add(new RadishPad());
      add(new MedicinalPad());

      add(new GmTomatoPad());
      add(new GmOnionPad());

      add(new Bed());
      add(new SickBayBed());
      add(new Bunk());
      add(new Bench());

      add(new VideoScreen());

      add(new Treadmill());
      add(new ExerciseBar());

      add(new DrinkingFountain());

      add(new Workbench());

      add(new TissueSynthesizer());
      add(new MetalProcessor());
      add(new BioplasticProcessor());
      add(new MealMaker());

      add(new Table());
      add(new TableSmall());
      add(new BarTable());
      add(new BarTableNoChairs());

      add(new DrinksMachine());

      add(new BotAutoRepair());
      add(new BotWorkshop());
      add(new SparesWorkshop());
      add(new ArmsWorkshop());
      add(new SemiconductorFoundry());

      add(new DecorativePlant());
      add(new PineTree());
      add(new OakTree());

      add(new SecurityConsole());
      add(new RadioConsole());
      add(new TelescopeConsole());
      add(new Armory());
    }
  }

}
