// The game's own namespace Homo, imported by MachineLogicGraph and BerthaWorker; they use nothing declared in it.
namespace Homo
{
}
