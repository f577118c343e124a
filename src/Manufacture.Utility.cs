using System.ComponentModel.Design;

namespace CALLEMEX
{
}
