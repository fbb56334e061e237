/*
 * Fullscreen language popup that adds nothing to its PopupScreenFullscreen base.
 */
using System.Linq.Expressions;
using JetBrains.Annotations;
using Zenject;

public class PopupChooseLanguage : PopupScreenFullscreen
{
}
