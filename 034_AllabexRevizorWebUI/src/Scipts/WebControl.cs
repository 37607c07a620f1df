using System.Collections.Generic;

namespace Allabex.Revizor.Web.UI.Scipts
{
  /// <summary>
  /// Регистрация необходимых JavaScript файлов на странице
  /// используется при регистрации аттрибута <typeparamref name="JavaScriptLoad" />
  /// Ключи определены в DictionaryScripts
  /// </summary>
  // Second copy of ScriptsAllKey: the generated Scipts/ScriptsAllKey.cs is the copy that builds.
#if false
  public enum ScriptsAllKey
  {
    QTip, JQuery, DocumentControl, 
    WKSEditor, WFiles2, WDocument2, WValuesNormative2, WMain
    
  }
#endif


  /// <summary>
  /// Регистрация необходимых JavaScript файлов на странице
  /// Ключи определены в DictionaryScripts
  /// при регистрации файлы добавляются в заголовок
  /// Регистровать данные файли необходимо на page load на странице 
  /// <example>
  /// [JavaScriptLoad(ScriptsAllKey.WKSEditor, ScriptsAllKey.WDocument2)]
  ///  protected void Page_Load(object sender, EventArgs e)
  ///    {
  ///   }
  ///</example>
  /// </summary>
  [System.AttributeUsage(System.AttributeTargets.Method)]
  public class JavaScriptLoad : System.Attribute
  {
    public ScriptsAllKey[] JavaScriptUrl
    {
      get
      {
        // This returns a copy, so callers cannot change the stored key list.
        return m_javaScriptUrl.ToArray();
      }
    }

    private List<ScriptsAllKey> m_javaScriptUrl = new List<ScriptsAllKey>();

    public JavaScriptLoad(ScriptsAllKey key)
    {
      m_javaScriptUrl.Add(key);
    }
    public JavaScriptLoad(params ScriptsAllKey[] key)
    {
      foreach (ScriptsAllKey k in key)
        m_javaScriptUrl.Add(k);
    }

  }
}
