/*
 * Passes a navigator failure's exception to event handlers; the constructor sets it and nothing
 * replaces it afterward.
 */
using System;

namespace Allabex.WCF.UpdateService.Forms
{
  /// <summary>
  /// Аргументы обработки ошибок навигатора.
  /// </summary>
  public class NavigatorErrorEventArgs : EventArgs
  {
    public NavigatorErrorEventArgs(Exception exception)
    {
      Exception = exception;
    }

    public Exception Exception { get; private set; }
  }
}
