/*
 * Checks both ffmpeg paths through General. A grid becomes an MP4 with one frame for each column
 * holding a picture, and a generated clip becomes numbered PNGs. Both cases wait for ffmpeg's
 * closing "muxing overhead" line in the log before checking the files.
 */
namespace TimeLapse__.Tests
{
    using System;
    using System.Drawing;
    using System.IO;
    using Xunit;

    public class VideoTests
    {
        string bit = Environment.Is64BitProcess ? "64" : "32";

        [Fact]
        public void GridGivesAVideoOfOneFrameAFilledColumn()
        {
            string[] pictures = Helpers.makePictures("video_pictures", Color.Red, Color.Lime, Color.Blue);
            string video = Path.Combine(General.getRootPath(), "grid.mp4");
            File.Delete(video);
            using (Main main = new Main())
            {
                main.Show();
                Helpers.click(main.mapImages.getPic(0, 0));
                // Layer 0 gets red at frame 0 and blue at frame 1, layer 1 gets lime at frame 0,
                // and layer 2 gets blue at frame 3. Frame 2 stays empty, so three frames come out,
                // sized 64 by 48 from the first picture.
                main.addPictures(new[] { pictures[0], pictures[2] });
                Helpers.click(main.mapImages.getPic(0, 1));
                main.addPictures(new[] { pictures[1] });
                Helpers.click(main.mapImages.getPic(3, 2));
                main.addPictures(new[] { pictures[2] });
                Helpers.click(main.mapImages.getPic(0, 1));
                // 128 of 255 puts lime at about half opacity.
                main.setOpacity(128);

                main.makeVideo("25", video);
                Helpers.waitForLog(main, "muxing overhead");
            }
            Assert.Equal("64,48,3", Helpers.run("ffprobe", "-v error -count_frames -select_streams v:0 -show_entries stream=width,height,nb_read_frames -of csv=p=0 " + video));
            using (Bitmap first = new Bitmap(Path.Combine(General.getRootPath(), "temp", "frames", "00001.jpg")))
            {
                Color mixed = first.GetPixel(32, 24); //lime at half opacity over red
                // Half of 255 gives about 127 for red fading and 128 for lime; the ranges leave
                // room for JPEG loss.
                Assert.InRange(mixed.R, 117, 137);
                Assert.InRange(mixed.G, 118, 138);
                Assert.InRange(mixed.B, 0, 10);
            }
        }

        [Fact]
        public void VideoGivesItsPngFrames()
        {
            string video = Path.Combine(General.getRootPath(), "short.mp4");
            string folder = Path.Combine(General.getRootPath(), "video_frames");
            // ffmpeg's testsrc generator writes ten 64 by 48 frames, so ten PNGs must come back.
            Helpers.run("ffmpeg", "-nostdin -y -v error -f lavfi -i testsrc=size=64x48:rate=25 -frames:v 10 -pix_fmt yuv420p " + video);
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
            using (Main main = new Main())
            {
                main.Show();
                General.videoToImages(bit, video, Path.Combine(folder, "%05d.png"), main);
                Helpers.waitForLog(main, "muxing overhead");
            }
            Assert.Equal(10, Directory.GetFiles(folder, "*.png").Length);
        }
    }
}
