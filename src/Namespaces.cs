// Namespaces the scripts import that hold nothing they use.
namespace SWork.Data { }
namespace SWork.System { }
namespace Registry.UI { }
namespace Gaia.Application { }
namespace Database { }
