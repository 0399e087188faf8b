using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Seltezo.ExperimentKnowledgebase.ScrapTaker
{
  public class ScrapTaker
  {
    bool? _sectionCuttingsResult;
    string _sectionCuttingsError;
    string _cuttingTargetType;
    string _cuttingTargetName;
    string _cuttingTargetId;
    System.Collections.Generic.List<CuttingResourceBase> _newCutting;

    // Functions called from the outside: Capture cutting, publish cutting
    /// <summary>
    /// Takes a cutting of the size of the browser's visible area.
    /// Stores the result for submission to the EKB.
    /// </summary>
    /// <param name="username">The name of the logged in EKB user</param>
    /// <param name="url">The URL the of the web page, whose screen the user takes a cutting of</param>
    /// <returns>true, if the cutting was successfully taken, and false, if the user has canceled the cutting </returns>
    public bool TakeCutting(string username, string url, int maxWidth, string appUrl, string plpSessionId)
    {
      // For cuttings of the browser, we simply pass 0 as the processHandle parameter, which is then recognized by the CaptureScreen function.
      IntPtr processHandle = IntPtr.Zero;
      string cutting = CaptureScreen(username, url, processHandle, maxWidth, appUrl, plpSessionId);
      return !string.IsNullOrEmpty(cutting);
    }

    public bool TakeOtherAppCutting(string username, string url, int maxWidth, string appUrl, string plpSessionId)
    {
      Process process = Process.GetCurrentProcess();

      // Open the application selection dialog and use the selected process to take the cutting
      using (var selectForm = new ProcessSelectForm(process))
      {
        // Position the form just left of the mouse cursor
        selectForm.SetBounds(Cursor.Position.X - 489,
                             Cursor.Position.Y,
                             489,
                             239);

        if (selectForm.ShowDialog() == DialogResult.OK)
        {
          ProcessSelectForm.BringToFront(selectForm.SelectedProcess);
          process = selectForm.SelectedProcess;
        }
        else // the user pressed cancel or closed the dialog
        {
          return false;
        }
      }
      string cutting = CaptureScreen(username, url, process.MainWindowHandle, maxWidth, appUrl, plpSessionId);
      return !string.IsNullOrEmpty(cutting);
    }

    /// <summary>
    /// Takes a cuttings from a report based on section IDs.
    /// Stores the result for submission to the EKB.
    /// </summary>
    /// <param name="username">The name of the logged in EKB user</param>
    /// <param name="url">The URL the of the web page, whose screen the user takes a cutting of</param>
    /// <param name="maxWidth">The maximum width that a cutting can be</param>
    /// <param name="fragments">An array of names and fragment attribute values.
    /// A "///" separator indicates that a section name and a fragment attribute value are being specified.
    /// ex: fragments = ["SectionName1///FragmentAttribute1", "SectionName2///FragmentAttribute2"];
    /// </param>
    /// <param name="plpSessionId">The JSESSIONID cookie that allows access to EKB</param>
    /// <returns>true, if the cutting was successfully taken, and false if there are no fragments to submit for cuttings</returns>
    public bool TakeReportSectionCuttings(string username, string url, int maxWidth, string[] fragments, string appUrl, string plpSessionId)
    {
      _sectionCuttingsResult = null;
      _sectionCuttingsError = null;

      SectionCuttingParams scParams = new SectionCuttingParams
      {
        UserName = username,
        Url = url,
        Fragments = fragments,
        AppUrl = appUrl,
        PlpSessionId = plpSessionId
      };

      Thread clientThread = new Thread(StartReportSectionCuttings);
      clientThread.TrySetApartmentState(ApartmentState.STA);
      clientThread.Start(scParams);

      // Wait until the thread is complete
      clientThread.Join();

      if (!string.IsNullOrEmpty(_sectionCuttingsError))
      {
        throw new Exception(_sectionCuttingsError);
      }

      if (!_sectionCuttingsResult.HasValue)
      {
        throw new Exception("Failed to start thread.");
      }
      return _sectionCuttingsResult.Value;
    }

    private void StartReportSectionCuttings(object obj)
    {
      try
      {
        DoReportSectionCuttings(obj);
      }
      catch (Exception ex)
      {
        _sectionCuttingsError = ex.Message;
      }
    }

    private void DoReportSectionCuttings(object obj)
    {
      _newCutting = null;
      _sectionCuttingsResult = false;
      SectionCuttingParams scParams = (SectionCuttingParams)obj;

      System.Collections.Generic.List<ReportFragment> fragments = new System.Collections.Generic.List<ReportFragment>();
      foreach (string fragment in scParams.Fragments)
      {
        ReportFragment frag = GetFragmentFrom(fragment);
        fragments.Add(frag);
      }
      EkbRestApi apiClient = EkbRestApi.Create(scParams.AppUrl, scParams.PlpSessionId);
      using (var form = new ReportScrapForm(scParams.AppUrl, scParams.PlpSessionId, scParams.Url, apiClient))
      {
        form.ReportFragments = fragments;
        if (form.ShowDialog() == DialogResult.OK)
        {
          TargetTypeSetting.WriteValue(form.TargetType);
          if (form.ReportFragments != null && form.ReportFragments.Count > 0)
          {
            _newCutting = new System.Collections.Generic.List<CuttingResourceBase>();
            _cuttingTargetType = form.TargetType;
            _cuttingTargetId = form.TargetId;
            _cuttingTargetName = form.TargetName;
            CuttingResourceBase newCutting = null;
            ImageConverter converter = new ImageConverter();
            if (form.TargetType == "Cuttings Page")
            {
              int pageId = 0;
              if (form.SendMode == SendMode.Existing)
              {
                pageId = Int32.Parse(_cuttingTargetId);
              }
              else if (form.SendMode == SendMode.New)
              {
                var newPage = new ScrapbookPageResource() { Title = _cuttingTargetName };
                pageId = apiClient.AddPage(newPage);
              }
              foreach (ReportFragment reportFragment in form.ReportFragments)
              {
                if (reportFragment.CuttingImage != null)
                {
                  var binImage = (byte[])converter.ConvertTo(reportFragment.CuttingImage, typeof(byte[]));
                  var image = EncodeToBase64String(binImage);
                  newCutting = new CuttingResource() { Url = scParams.Url, Image = image, Comment = reportFragment.Comment, User = scParams.UserName, CuttingsPageId = pageId };
                  _newCutting.Add(newCutting);
                  _sectionCuttingsResult = true;
                }
              }
            }
            else
            {
              foreach (ReportFragment reportFragment in form.ReportFragments)
              {
                if (reportFragment.CuttingImage != null)
                {
                  var binImage = (byte[])converter.ConvertTo(reportFragment.CuttingImage, typeof(byte[]));
                  var image = EncodeToBase64String(binImage);
                  newCutting = new ExternalCuttingResource() { Url = scParams.Url, Image = image, Comment = reportFragment.Comment };
                  _newCutting.Add(newCutting);
                  _sectionCuttingsResult = true;
                }
              }
            }
          }
        }
      }
    }

    private static ReportFragment GetFragmentFrom(string fragment)
    {
      string[] splits = fragment.Split(new[] { "///" }, StringSplitOptions.None);
      //split[0] contains the host and anchor tag
      int lastSlashIndex = splits[0].LastIndexOf('/') + 1;
      string name = splits[0];
      if (splits[0].LastIndexOf('.') != -1 && splits[0].LastIndexOf('.') >= lastSlashIndex)
      {
        name = splits[0].Substring(lastSlashIndex, splits[0].LastIndexOf('.') - lastSlashIndex);
      }
      ReportFragment frag = new ReportFragment(name) { FragmentUrl = splits[0], Comment = splits[1] };
      return frag;
    }

    /// <summary>
    /// Capture cutting.
    /// Stores the result for submission to the EKB.
    /// </summary>
    /// <param name="username">The name of the currently logged in EKB user.</param>
    /// <param name="url">The URL which is placed in the new cutting.</param>
    /// <param name="processHandle">IntPtr which holds the processHandle, or IntPtr.Zero to use browser cuttings</param>
    /// <param name="plpSessionId">The JSESSIONID cookie that allows access to EKB</param>
    /// <returns>The Base64 encoded image of the new cutting, or null if the user has canceled.</returns>
    private string CaptureScreen(string username, string url, IntPtr processHandle, int maxWidth, string appUrl, string plpSessionId)
    {
      _newCutting = null;
      string image = null;
      Application.DoEvents();
      using (var scrapper = new ScreenCaptureForm(processHandle, appUrl, plpSessionId, url))
      {
        scrapper.Username = username;
        scrapper.MaxWidth = maxWidth;
        scrapper.ShowDialog();
        if (scrapper.CapturedImage != null)
        {
          TargetTypeSetting.WriteValue(scrapper.TargetType);
          var converter = new ImageConverter();
          var binImage = (byte[])converter.ConvertTo(scrapper.CapturedImage, typeof(byte[]));
          image = EncodeToBase64String(binImage);
          _newCutting = new System.Collections.Generic.List<CuttingResourceBase>();
          _cuttingTargetType = scrapper.TargetType;
          _cuttingTargetId = scrapper.SendMode == SendMode.Existing ? scrapper.TargetId : null;
          _cuttingTargetName = scrapper.SendMode == SendMode.New ? scrapper.TargetName : null;
          CuttingResourceBase newCutting = null;
          if (scrapper.TargetType == "Cuttings Page")
          {
            int pageId = 0;
            if (scrapper.SendMode == SendMode.Existing)
            {
              pageId = Int32.Parse(_cuttingTargetId);
            }
            else if (scrapper.SendMode == SendMode.New)
            {
              var api = EkbRestApi.Create(appUrl, plpSessionId);
              var newPage = new ScrapbookPageResource() { Title = _cuttingTargetName };
              pageId = api.AddPage(newPage);
            }

            newCutting = new CuttingResource() { Url = url, Image = image, Comment = scrapper.Comment, User = username, CuttingsPageId = pageId };
          }
          else // cuttings to powerdoc and books are external cuttings
          {
            newCutting = new ExternalCuttingResource() { Url = url, Image = image, Comment = scrapper.Comment };
          }
          _newCutting.Add(newCutting);
        }
      }

      // Even if this is called without a parent when other apps have been cut, it is harmless to do this
      // (since it only does anything if there was a parent to switch to) 
      ProcessSelectForm.SwitchWindow(Process.GetCurrentProcess().MainWindowHandle);
      return image;
    }

    // Submits the stored cuttings to the EKB.
    public bool PublishCuttings(string appUrl, string plpSessionId)
    {
      bool published = false;
      if (_newCutting != null && _newCutting.Count >= 1)
      {
        if (_cuttingTargetType == "Cuttings Page")
        {
          var cuttingResource = new CuttingsResourceList();
          cuttingResource.AddRange(_newCutting.OfType<CuttingResource>());
          var api = EkbRestApi.Create(appUrl, plpSessionId);

          api.PostCuttings(cuttingResource);
        }
        else
        {
          var cuttingResource = new ExternalCuttingsResourceList();
          cuttingResource.AddRange(_newCutting.OfType<ExternalCuttingResource>());
          var api = EkbRestApi.Create(appUrl, plpSessionId);
          api.PostCuttingsExternal(_cuttingTargetType, _cuttingTargetId, _cuttingTargetName, cuttingResource);
        }
        published = true;
      }
      return published;
    }

    /// <summary>
    /// Encodes an image using Base64.
    /// </summary>
    /// <param name="image">The image to encode.</param>
    /// <returns>The encoded image represented as a Base64 String.</returns>
    private string EncodeToBase64String(byte[] image)
    {
      if (image == null) return null;

      string output = null;
      try
      {
        output = Convert.ToBase64String(image,0,image.Length);
      }
      catch (System.ArgumentNullException){}

      return output;
    }

    public string TakeCuttingTest(string url)
    {
      return url;
    }

    private struct SectionCuttingParams
    {
      public string UserName;
      public string Url;
      public string[] Fragments;
      public string AppUrl;
      public string PlpSessionId;
    }
  }
}
