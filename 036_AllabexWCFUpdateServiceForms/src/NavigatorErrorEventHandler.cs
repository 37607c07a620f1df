namespace Allabex.WCF.UpdateService.Forms
{
  /// <summary>
  /// Обработка ошибок в <see cref="Navigator"/>.
  /// </summary>
  /// <param name="sender">Объект вызова.</param>
  /// <param name="args">Аргументы обработки ошибок.</param>
  public delegate void NavigatorErrorEventHandler(object sender, NavigatorErrorEventArgs args);
}
