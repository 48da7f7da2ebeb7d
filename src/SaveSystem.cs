/*
 * Static JSON save helper that reads and writes files in a "GameSaves" folder under
 * Application.persistentDataPath, using Unity's JsonUtility. Writes pretty-print the whole object,
 * and one loader merges a file into an existing ScriptableObject while the other builds a new
 * object. Every method builds its full path with Path.Combine on the given file name, and most
 * turn errors into a false or default result with a log entry.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// 专业的Json存档工具类 - 支持直接覆盖现有实例
/// </summary>
public static class SaveSystem
{
    /// <summary>
    /// Recomputed on each access from Application.persistentDataPath.
    /// </summary>
    private static string SaveRootPath => Path.Combine(Application.persistentDataPath, "GameSaves");

    /// <summary>
    /// Runs once, before the first use of any member, so the folder exists before any read or
    /// write.
    /// </summary>
    static SaveSystem()
    {
        if (!Directory.Exists(SaveRootPath))
        {
            Directory.CreateDirectory(SaveRootPath);
        }
    }

    /// <summary>
    /// 保存数据到Json文件
    /// </summary>
    /// <param name="saveFileName">存档文件名（如："player_save.json"）</param>
    /// <param name="data">要保存的数据对象</param>
    /// <param name="logSuccess">是否打印成功日志</param>
    public static bool SaveByJson(string saveFileName, object data, bool logSuccess = false)
    {
        try
        {
            // Empty names and null data are rejected with false before any path is built; the rest
            // sits in the try so IO and serialization errors also return false.
            if (string.IsNullOrEmpty(saveFileName))
            {
                Debug.LogError("保存失败：文件名为空");
                return false;
            }

            if (data == null)
            {
                Debug.LogError("保存失败：数据对象为null");
                return false;
            }

            // 构建完整路径
            string fullPath = Path.Combine(SaveRootPath, saveFileName);


            // 直接转换数据
            string jsonText = JsonUtility.ToJson(data, true);

            // 写入文件
            File.WriteAllText(fullPath, jsonText, Encoding.UTF8);

            // Success is logged only when asked; failures are always logged.
            if (logSuccess)
            {
                Debug.Log($"保存成功：{fullPath}");
            }

            return true;
        }
        catch (Exception ex)
        {
            // Any exception, such as a failed write, is logged with its stack trace and reported
            // as false rather than thrown.
            Debug.LogError($"保存失败：{ex.Message}\n堆栈跟踪：{ex.StackTrace}");
            return false;
        }
    }

    /// <summary>
    /// 从Json文件加载数据（直接覆盖到传入的实例）
    /// </summary>
    /// <param name="saveFileName">存档文件名（如："player_save.json"）</param>
    /// <param name="instance">要填充数据的实例</param>
    /// <returns>加载是否成功</returns>
    public static bool LoadFromJsonIntoInstance<T>(string saveFileName, T instance) where T : ScriptableObject
    {
        // The null check sits outside the try, so a null instance returns false without touching
        // the file.
        if (instance == null)
        {
            Debug.LogError("加载失败：目标实例为null");
            return false;
        }
            
        try
        {

            string fullPath = Path.Combine(SaveRootPath, saveFileName);
            

            // With no file yet, the instance's current state is written out first, so the read
            // below always finds a file and the first load leaves the instance as it was.
            if (!File.Exists(fullPath))
            {
                string jsonText = JsonUtility.ToJson(instance, true);
                File.WriteAllText(fullPath, jsonText, Encoding.UTF8);
                Debug.Log($"文件不存在，已创建新文件：{fullPath}");
                
            }
            
            // 读取JSON并合并到实例
            string newJson = File.ReadAllText(fullPath, Encoding.UTF8);
            // FromJsonOverwrite changes only the fields present in the JSON; any other field keeps
            // its current value.
            JsonUtility.FromJsonOverwrite(newJson, instance);
            
            Debug.Log($"加载成功（合并到实例）：{fullPath}");
            return true;
        }
        catch (Exception ex)
        {
            Debug.LogError($"加载失败：{ex.Message}\n堆栈跟踪：{ex.StackTrace}");
            return false;
        }
    }

    // 增加加载json文件的方法
    public static T LoadFromJson<T>(string saveFileName) where T : class, new()
    {
        // Unlike LoadFromJsonIntoInstance, a missing file is not created here: the result is
        // default, null for these class types, and errors also give null.
        try
        {
            string fullPath = Path.Combine(SaveRootPath, saveFileName);

            if (!File.Exists(fullPath))
            {
                Debug.LogWarning($"加载失败：文件不存在 - {fullPath}");
                return default;
            }

            // Parsing uses JsonUtility.FromJson, which fills only fields JsonUtility can
            // serialize.
            string jsonText = File.ReadAllText(fullPath, Encoding.UTF8);

            // 直接转换数据
            T result = JsonUtility.FromJson<T>(jsonText);

            Debug.Log($"加载成功：{fullPath}");
            return result;
        }
        catch (Exception ex)
        {
            Debug.LogError($"加载失败：{ex.Message}\n堆栈跟踪：{ex.StackTrace}");
            return default;
        }
    }

    /// <summary>
    /// 删除存档文件
    /// </summary>
    public static bool DeleteSaveData(string saveFileName)
    {
        try
        {
            string fullPath = Path.Combine(SaveRootPath, saveFileName);

            // Returns true only when a file existed and was deleted; a missing file gives false
            // with a warning.
            if (File.Exists(fullPath))
            {
                File.Delete(fullPath);
                Debug.Log($"删除成功：{fullPath}");
        
                return true;
            }

            // Errors thrown while deleting are logged without the stack trace and also give false.
            Debug.LogWarning($"删除失败：文件不存在 - {fullPath}");
            return false;
        }
        catch (Exception ex)
        {
            Debug.LogError($"删除失败：{ex.Message}");
            return false;
        }
    }
    /// <summary>
    /// 检查存档文件是否存在
    /// </summary>
    public static bool Exists(string saveFileName)
    {
        // Checks the same location the save and load methods use.
        string fullPath = Path.Combine(SaveRootPath, saveFileName);
        return File.Exists(fullPath);
    }

    /// <summary>
    /// 获取存档完整路径
    /// </summary>
    public static string GetFullPath(string saveFileName)
    {
        // Builds the path only; the file need not exist.
        return Path.Combine(SaveRootPath, saveFileName);
    }
}
