// Namespaces the scripts import from parts of the game that are not here. Nothing is used from
// them, so they are declared empty.
namespace ArenaSelectionPanel { }
namespace DB { }
namespace Game.GladiatorMain._1_Scripts { }
namespace GameLibrary.Database { }
namespace GG_Windows.Types { }
namespace ItMediatorSystem { }
namespace PrilaVo.UnityAnalytics { }
namespace TPC_Controller.UnitaryOperation { }
namespace Tutorial { }
namespace UI { }
