/*
 * Reads a Java compile command and a JavaCC classpath from helperIni.txt, then repeatedly asks for
 * a .jj or .jjt grammar file. For each file it starts cmd.exe with one chained command that
 * changes to the file's folder, runs jjtree for .jjt files, runs javacc, compiles the folder's
 * .java files and runs the class named after the grammar. The loop repeats until the user answers
 * N.
 */
using System;
using System.Linq;
using System.IO;

using System.Diagnostics;

namespace ConsoleApplication1
{
    class Program
    {
        static void Main(string[] args)
        {
            
            string javaLoc = "java -cp ";
            string javaPath = "";
            string javaccPath = "";
            string jjTreePath = "";

            string input;

            // Missing lines keep the empty defaults, while failing to open or read the file ends
            // the program.
            try
            {
                //read ini 
                StreamReader srIni = new StreamReader("helperIni.txt");

                input = srIni.ReadLine();

                //first line specifies the path where the java jdk can be found
                if( input != null)
                    javaPath = input;

                input = srIni.ReadLine();

                //second line specifies the classpath where javacc can be found
                if (input != null)
                {
                    // Both tools run as main classes, as in "java -cp <classpath> javacc".
                    javaccPath = input + " javacc";
                    jjTreePath = input + " jjtree";
                }

                srIni.Close();
            }
            catch
            {
                Console.WriteLine("Failed to read helperIni");
                Console.Read();
                return;
            }

            bool cont = true;

            //main 'programm flow'
            while (cont)
            {
                Console.WriteLine("DRAG .JJ OR .JJT HERE");
                string path = Console.ReadLine();

                // The check runs on the raw input, so ".jjt" also passes, and any other path ends
                // the program instead of asking again.
                if (!path.Contains(".jj"))
                {
                    Console.WriteLine("Can only suse .jj or .jjt files");
                    Console.ReadLine();
                    return;
                }

                path = path.Trim('"');

                // A path without a backslash names a file in the current folder.
                string directory = "cd \"" + (path.Contains('\\') ? path.Substring(0, path.LastIndexOf('\\')) : ".") + "\"";
                // Example: C:\g\calc.jjt gives cd "C:\g" and file calc.jjt, so jjtree gets
                // calc.jjt, javacc gets calc.jj and java runs calc.
                string file = path.Substring(path.LastIndexOf('\\') + 1);

                using Process consoleHelper = new Process();
                var consoleHelperProcInfo = new ProcessStartInfo();
                consoleHelperProcInfo.FileName = "cmd.exe";

                consoleHelper.StartInfo = consoleHelperProcInfo;

                //call jjtree if .jjt (tree bygen file) is given
                string jjTree = "";
                if ( path.Contains(".jjt"))
                    jjTree = "&&" + javaLoc + jjTreePath + " \"" + file + "\"";
                    
                //compile to java, compile the java sources and run the parser
                consoleHelperProcInfo.Arguments = "/K " + directory + jjTree + "&&" + javaLoc + javaccPath + " \"" + file.Replace(".jjt", ".jj") + "\"&&" + javaPath + " *.java&&java \"" + file.Replace(".jjt", "").Replace(".jj", "") + "\"";
                consoleHelper.StartInfo = consoleHelperProcInfo;
                consoleHelper.Start();

                Console.WriteLine("process new file? y/n");
                ConsoleKey key;
                do
                {
                    // Keys other than Y or N are read again.
                    key = Console.ReadKey().Key;
                } while (key != ConsoleKey.Y && key != ConsoleKey.N);
                cont = key == ConsoleKey.Y;

            }
            Console.WriteLine("\n---end---");
            Console.ReadLine();
            

        }
    }
}
