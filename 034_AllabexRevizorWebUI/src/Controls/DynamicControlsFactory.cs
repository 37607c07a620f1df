/*
 * Factory classes that hand out a DynamicControlsProduct. The subclass constructor picks the
 * product, here a ParamWebControls built from fpars and pars, and CreateProduct asks it to create
 * its controls before returning it. ParamControlsFactory also computes the pixel height a
 * parameter panel needs.
 */
using System;
using System.Collections.Generic;
using Allabex.Revizor.Misc;
using FormParameter = Allabex.Revizor.Misc.FormParameter;
using System.Web.UI.WebControls;
using Allabex.Revizor.Web.UI.Styles;
using Infragistics.WebUI.WebDataInput;
using System.Web.UI;

namespace Allabex.Revizor.Web.UI.Controls
{
  #region Абстрактный фабричный метод
  public class DynamicControlsFactory
  {
    protected const int ROW_HEIGHT = 29;
    protected DynamicControlsProduct m_product;
    /// <summary>
    /// m_product must first be assigned by a subclass constructor, as ParamControlsFactory does; in
    /// a plain DynamicControlsFactory it is null. The object returned by CreateControls is
    /// discarded.
    /// </summary>
    public virtual DynamicControlsProduct CreateProduct()
    {
      m_product.CreateControls();
      return this.m_product;
    }
  
    
  }
  #endregion

  #region Реализация фабричного метода
  public class ParamControlsFactory : DynamicControlsFactory
  {
    protected const int m_groupspace = 40;

    public ParamControlsFactory(FormParameters fpars, Parameters pars)
    {
      this.m_product = new ParamWebControls(fpars, pars);
    }
    /// Высчитывает высоту контентной части панели с учетом переноса условий и группировки
    public static int GetContentHeight(FormParameters fPars)
    {
      int lenPar = 0;
      List<string> groups = new List<string>();
      int lengthCondition = 0;
      foreach (FormParameter fp in fPars)
      {
        //Группа
        if (!groups.Contains(fp.GroupName)) groups.Add(fp.GroupName);
        
        //Перенос
        if (fp.NextElementInNewLine) lenPar++;

        //Ширина условий
        if (fp.AllowedConditions != null)
          if (lengthCondition < fp.AllowedConditions.Length) 
            lengthCondition = fp.AllowedConditions.Length;
      }
      // With two groups, three parameters that start a new line and at most four conditions, the
      // height is 1*40 + 3*29 = 127, which beats 4*30 = 120. An empty list gives -40, which is
      // returned as 0.
      int result = (groups.Count - 1) * m_groupspace + lenPar * ROW_HEIGHT;
      if (lengthCondition>0 && result < lengthCondition * (ROW_HEIGHT + 1))
        result = lengthCondition * (ROW_HEIGHT + 1);
      if (result <= 0) return 0;
      else return result;
    }

  }
  #endregion

  public abstract class DynamicControlsProduct
  {
    protected DynamicControlsProduct() { }
    protected Table m_tableControls;
    public abstract object CreateControls();

    public abstract void Draw(PlaceHolder holder);
    public abstract void SetScriptsPath(string path);
  }
}
