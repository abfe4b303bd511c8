/*
 * Loads a text asset from Resources and splits each line on every comma, with no quote handling,
 * returning one string array per line. A missing asset leaves file null, so file.text throws.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

// CSV読み込み用的なの
public class CsvReader
{
    // ファイルから読み込んだ結果の文字列の配列のリストを返す
    public List<string[]> ReadFile(string filepath)
    {
        TextAsset file = Resources.Load(filepath) as TextAsset;

        List<string[]> csvData = new List<string[]>();

        StringReader reader = new StringReader(file.text);
        while (reader.Peek() > -1)
        {
            string line = reader.ReadLine();      // まず一行読み込んで
            csvData.Add(line.Split(',')); // 読み込んだ一行をカンマ毎に分けて リストに追加
        }

        return csvData;
    }
}
