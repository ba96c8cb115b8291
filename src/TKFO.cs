// Named only in using lines.
namespace TKFO { }
