// Stand-ins for Odin Inspector (Sirenix.OdinInspector) and Fingers (DigitalRubyShared): the scripts
// only `using` them, so they are empty.
namespace Sirenix.OdinInspector { }
namespace DigitalRubyShared { }
