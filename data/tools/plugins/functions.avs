# Functions the audio scripts of PSPVC import.
# DownMixAudio: plain stereo downmix; mono and stereo pass unchanged,
# 5.1 (FL FR C LFE SL SR) mixes centre and surround in, other layouts keep the front pair.
function DownMixAudio(clip a)
{
  c = AudioChannels(a)
  return c <= 2 ? a : c >= 6 ? DownMix51(a) : GetChannel(a, 1, 2)
}

function DownMix51(clip a)
{
  fc = GetChannel(a, 3)
  l = MixAudio(MixAudio(GetChannel(a, 1), GetChannel(a, 5), 0.2929, 0.2929), fc, 1.0, 0.2071)
  r = MixAudio(MixAudio(GetChannel(a, 2), GetChannel(a, 6), 0.2929, 0.2929), fc, 1.0, 0.2071)
  return MergeChannels(l, r)
}
