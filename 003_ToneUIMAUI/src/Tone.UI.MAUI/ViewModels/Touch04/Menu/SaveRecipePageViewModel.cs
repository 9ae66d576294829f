using System.Runtime.CompilerServices;
using Tone.UI.MAUI.ViewModels.Touch04.Base.Interfaces;

namespace Tone.UI.MAUI.ViewModels.Touch04.Menu;
